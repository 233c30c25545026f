/*
 * Sends SQL text as JSON over HTTP to an API for tables, row counts and scalars, while DataSet and
 * reader queries still connect to SQL Server directly. Each public API call writes its SQL into
 * the shared Utilities.objQueryContext. A private helper then serializes that object and posts it,
 * and the answer is left in a shared Utilities field (_dt, _intResult or _strResult) that the
 * public method returns. Because request and result travel through static fields, the
 * write-send-read steps of one call must not interleave with another's. A non-success HTTP status
 * gives an empty result rather than an exception.
 */
using Newtonsoft.Json;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Net.Http;

namespace GalviZa
{   
    /// <summary>
    /// Request body for the API; Newtonsoft serializes both properties under their C# names.
    /// </summary>
    public class QueryContext
    {
        public string sqlString { get; set; } = "";
        /// <summary>
        /// Sent with every request as whatever the shared context holds; no method here sets it,
        /// and a null dictionary serializes as JSON null.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> Parameters { get; set; }
    }

    public class QueryResult
    {
        /// <summary>
        /// Response wrapper whose Result is always a string: table JSON, a number as text or the
        /// scalar value.
        /// </summary>
        public string Result { get; set; } = "";
    }

    public class DBContext
    {

        /// <summary>
        /// Posts the shared context to api/PopulateDT on a client from
        /// Utilities.CreateHttpClientAPI, and StringContent sends it as text/plain UTF-8. Transport
        /// errors and malformed JSON propagate, while a non-success status leaves an empty table.
        /// </summary>
        private static void GetDataTable()
        {
            try
            {
                String requestJson = JsonConvert.SerializeObject(Utilities.objQueryContext, Formatting.Indented);
                var httpContent = new StringContent(requestJson);
                var response = new HttpResponseMessage();

                using (HttpClient client = Utilities.CreateHttpClientAPI())
                {
                    response = client.PostAsync("api/PopulateDT", httpContent).GetAwaiter().GetResult();
                    if (response.IsSuccessStatusCode == true)
                    { 
                        // The body is parsed twice. For {"Result":"[{\"Id\":1}]"} the outer pass
                        // yields Result = [{"Id":1}], and the inner pass turns that into a table
                        // with one column Id and one row.
                        Utilities._dt = JsonConvert.DeserializeObject<DataTable>(JsonConvert.DeserializeObject<QueryResult>(response.Content.ReadAsStringAsync().GetAwaiter().GetResult()).Result);
                    }
                    else
                    {
                        Utilities._dt = new DataTable();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// An empty string returns a new empty table with no request; otherwise the table comes
        /// back through Utilities._dt.
        /// </summary>
        public static DataTable PopulateDTERP(String SqlCommand)
        {
            try
            {
                DataTable dt = new DataTable();
                if (SqlCommand == "")
                { return dt; }
                else
                {

                    // Set before GetDataTable because the helper reads the SQL only from the
                    // shared context.
                    Utilities.objQueryContext.sqlString = SqlCommand;
                    GetDataTable();
                    return Utilities._dt; 
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Queries SQL Server directly with Utilities.ConnectionString instead of going through the
        /// API.
        /// </summary>
        public static DataSet PopulateDSERP(String SqlCommand)
        {
            try
            {
                DataSet ds = new DataSet();
                if (SqlCommand == "")
                { return ds; }
                else
                {
                    using SqlConnection strConn = new SqlConnection(Utilities.ConnectionString);
                    strConn.Open();

                    SqlCommand strCmd = new SqlCommand(SqlCommand, strConn);
                    strCmd.CommandType = CommandType.Text;

                    SqlDataAdapter adapter = new SqlDataAdapter();
                    adapter.SelectCommand = strCmd;
                    adapter.Fill(ds);

                    strConn.Close();
                    return ds;
                }
            }
            catch (Exception er)
            {
                throw er;
            }
        }

        /// <summary>
        /// Opens a direct connection and hands back the reader; closing or disposing the reader
        /// closes the connection through CommandBehavior.CloseConnection.
        /// </summary>
        public static SqlDataReader PopulateDrERP(String SqlCommand)
        {
            try
            {
                SqlConnection strConn = new SqlConnection(Utilities.ConnectionString);
                strConn.Open();
                SqlCommand strCmd = new SqlCommand(SqlCommand, strConn);
                SqlDataReader functionReturnValue = strCmd.ExecuteReader(CommandBehavior.CloseConnection);
                return functionReturnValue;
            }
            catch (Exception er)
            {
                throw er;
            }
        }

        private static void RunExecQry()
        {
            try
            {
                String requestJson = JsonConvert.SerializeObject(Utilities.objQueryContext, Formatting.Indented);
                var httpContent = new StringContent(requestJson);
                var response = new HttpResponseMessage();

                using (HttpClient client = Utilities.CreateHttpClientAPI())
                {
                    response = client.PostAsync("api/ExecQry", httpContent).GetAwaiter().GetResult();
                    if (response.IsSuccessStatusCode == true)
                    {
                        // Convert.ToInt32 turns "3" into 3 and a null Result into 0, while
                        // non-numeric text such as "" throws FormatException.
                        Utilities._intResult = Convert.ToInt32(JsonConvert.DeserializeObject<QueryResult>(response.Content.ReadAsStringAsync().GetAwaiter().GetResult()).Result);
                    }
                    else
                    {
                        // A failed status reads as 0, the same as a statement that changed no
                        // rows.
                        Utilities._intResult = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Unlike PopulateDTERP there is no empty-string check, so every call makes a request.
        /// </summary>
        public static int ExecQryERP(String SqlCommand)
        {
            try
            {
                Utilities.objQueryContext.sqlString = SqlCommand;

                RunExecQry();

                return Utilities._intResult; 
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private static void ExecQrySclr()
        {
            try
            {
                String requestJson = JsonConvert.SerializeObject(Utilities.objQueryContext, Formatting.Indented);
                var httpContent = new StringContent(requestJson);
                var response = new HttpResponseMessage();

                using (HttpClient client = Utilities.CreateHttpClientAPI())
                {
                    response = client.PostAsync("api/ExecQrySclr", httpContent).GetAwaiter().GetResult();
                    if (response.IsSuccessStatusCode == true)
                    {
                        Utilities._strResult = JsonConvert.DeserializeObject<QueryResult>(response.Content.ReadAsStringAsync().GetAwaiter().GetResult()).Result;
                    }
                    else
                    {
                        // A failed status gives "", the same as an empty scalar.
                        Utilities._strResult = "";
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static String ExecQrySclrERP(String SqlCommand)
        {
            try
            {
                Utilities.objQueryContext.sqlString = SqlCommand;

                ExecQrySclr();

                return Utilities._strResult; 
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
