/*
 * Sends an ASCII request for one slave over TCP and turns the signed numbers in the reply into
 * strings. getData opens a connection and writes '#', the slave address as two hex digits and a
 * CR. It reads until a CR arrives, collects the signs with getOperater, splits the rest on them
 * and pairs sign i with number i.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Sockets;

namespace ModbusManager
{
    public class ASTCP
    {
        public String IPstring { get; set; }
        public int Port { get; set; }
        public byte SlaveAdr { get; set; }

        public ASTCP(String IPstring, int Port, byte SlaveAdr)
        {
            this.IPstring = IPstring;
            this.Port = Port;
            this.SlaveAdr = SlaveAdr;
        }

        /// <summary>
        /// Collects every '+' and '-' of the string in order, e.g. "X+1.0-2.5" gives ["+", "-"];
        /// getData applies entry i to the i-th piece of its split.
        /// </summary>
        private String[] getOperater(String str)
        {
            char[] charArr = str.ToArray();
            List<String> arrStr = new List<String>();

            for (int i = 0; i < charArr.Length; i++)
            {
                if(charArr[i]=='+'||charArr[i]=='-')
                {
                    arrStr.Add(charArr[i] + "");
                }
            }

            return arrStr.ToArray();
        }

        /// <summary>
        /// Opens a new TcpClient on each call and closes it on return; a failed or closed connection
        /// and a reply that does not parse go to the caller.
        /// </summary>
        public List<String> getData()
        {
            List<String> res = new List<String>();
            using TcpClient tcpC = new TcpClient(IPstring, Port);
            NetworkStream ns = tcpC.GetStream();
            

                        // Two uppercase hex digits, e.g. SlaveAdr 10 gives "0A" and the request
                        // "#0A\r".
                        string deviceAddress = String.Format("{0:X2}", SlaveAdr);
                        string mess = "#"+ deviceAddress +"\r";
            byte[] bToSend = System.Text.Encoding.ASCII.GetBytes(mess);
            ns.Write(bToSend, 0, bToSend.Length);
            // Each Read fills at most 256 bytes; the chunks are appended, so a reply spread over
            // several reads is joined before parsing.
            byte[] bReceived = new byte[256];
            string strRec = "";
            // Reads until a CR arrives; a peer that closes first makes Read return 0.
            while (true)
            {
                int k = ns.Read(bReceived, 0, bReceived.Length);
                if (k == 0) throw new System.IO.IOException("The connection was closed before the reply ended.");
                strRec = strRec + System.Text.Encoding.ASCII.GetString(bReceived, 0, k);

                if (strRec.Contains("\r"))
                {
                    break;
                }
            }

            String[] arrOperater = getOperater(strRec);
            
            // Drops the first two characters and the last one, the CR; e.g. "X+1.0-2.5\r" becomes
            // "1.0-2.5", split into "1.0" and "2.5", which with the signs give "1" and "-2.5".
            strRec = strRec.Substring(2, strRec.Length - 3);
            String[] arrStrReceive = strRec.Split('+', '-');

            try
            {
                for (int i = 0; i < arrStrReceive.Length; i++)
                {
                    Console.WriteLine("Address "+(i+1).ToString()+" >>> "+arrOperater[i] + arrStrReceive[i]);
                    float rep_val = float.Parse(arrStrReceive[i]);
                    if (arrOperater[i].Equals("-"))
                        rep_val *= -1;
                    res.Add(rep_val.ToString());
                }
            }
            catch (Exception e)
            {
                ns.Close();
                throw;
            }
            
            return res;
        }
    }
}
