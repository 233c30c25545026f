/// <summary>
/// Two identical name-and-record string pairs, one per transfer direction.
/// </summary>
class PullDataFromServer
{
    public string Name { get; set; }
    public string Record { get; set; }
}

class PushDataToServer
{
    public string Name { get; set; }
    public string Record { get; set; }
}
