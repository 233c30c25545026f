/*
 * Plain holder for a user's designation, employee code, department and reporting values.
 */
namespace GalviZa
{
    class Profile
    {
        public string UserDesignation { get; set; }
        public string EmployeeCode { get; set; }
        public string Department { get; set; }
        public string Reporting { get; set; }
    }
}
