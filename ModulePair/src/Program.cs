/*
 * Creates a manager, which loads the probe and device files, then waits for a line of console
 * input before exiting.
 */
using System;
using System.Xml.Serialization;
using System.IO.Ports;

namespace ModulePair
{
    public class Program
    {
        static void Main(string[] args)
        {

            ModulesManager _mmTest = new ModulesManager();

            System.Console.ReadLine();
        }
    }
}
