namespace ServerManager
{
    /// <summary>
    /// Short example of the library: uploads are signalled on whole periods until Enter is pressed.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            ServerManager manager = new ServerManager();
            manager.ServerCalledUpload += () => System.Console.WriteLine("Upload called at {0:HH:mm:ss.fff}", System.DateTime.Now);
            manager.UploadingPeriod = ServerManager.Period.Every10secForTest;
            manager.StartUploadingTimerOffsetZero();
            System.Console.WriteLine("Server status: {0}", manager.CheckServerStatus());
            System.Console.ReadLine();
            manager.StopUploadingTimer();
        }
    }
}
