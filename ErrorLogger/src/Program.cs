/*
 * Opens the err.ldx log in Notepad as a separate process; any launch failure is swallowed, so the
 * program just exits.
 */
using System;
using System.Diagnostics;



namespace ErrorLogger
{
    class Program
    {

        static void Main(String[] args)
        {   

            try
            {
                System.Diagnostics.ProcessStartInfo startInfo = 
                 new System.Diagnostics.ProcessStartInfo();

                startInfo.FileName = "NotePad.EXE";

                // A relative name, resolved against the current directory, as in
                // ErrorLogger.Write.
                startInfo.Arguments = "err.ldx";
                            
                Process.Start(startInfo);
                                            
            }
            catch
            {

            }
        }
    }
}
