namespace Main
{
    /// <summary>
    /// Has no members.
    /// </summary>
    class WinTester
    {
    }
}
