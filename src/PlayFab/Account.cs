namespace PlayFab
{
    /// <summary>
    /// General callback prototype for success/failure APIs.
    /// </summary>
    public delegate void ErrorCallback(PlayFabError error);
}
