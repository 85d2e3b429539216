namespace ServerManager
{
    /// <summary>
    /// Entry point with an empty body, so the process exits at once.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
        }
    }
}
