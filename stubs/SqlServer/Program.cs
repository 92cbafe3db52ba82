// STAND-IN for SQL Server, which can't be had on these machines. A small console program that listens
// on 127.0.0.1 (port from the setting SQLSTUB_PORT, 14330 by default) and speaks TDS just as far as
// System.Data.SqlClient needs for the DataProvider's calls: pre-login and login, stored-procedure calls
// (RPC) and begin, commit and rollback. Each call is handed on to MariaDB through MySqlConnector (the
// setting SQLSTUB_MARIADB holds its connection string): one MariaDB connection per client connection,
// the procedure of the same name called with the parameters by name, each result set back as rows, the
// OUT values back as the output parameters, and a MariaDB error back as a TDS error.

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using MySqlConnector;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static void Main()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            int iPort = int.Parse(Environment.GetEnvironmentVariable("SQLSTUB_PORT") ?? "14330");
            string sMariaDb = Environment.GetEnvironmentVariable("SQLSTUB_MARIADB")
                ?? "Server=localhost;Database=lm;User ID=lm;Password=lm;GuidFormat=None";

            TcpListener tlListener = new TcpListener(IPAddress.Loopback, iPort);
            tlListener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + iPort);

            while (true)
            {
                TcpClient tcClient = tlListener.AcceptTcpClient();
                Task.Run(() => new Session(tcClient, sMariaDb).Run());
            }
        }
    }

    // One client connection and its MariaDB connection
    public class Session
    {
        #region Attributes

        private const int PacketSize = 8000;
        private static readonly byte[] arrCollation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private readonly TcpClient tcClient;
        private readonly NetworkStream nsStream;
        private readonly MySqlConnection dbConnection;
        private MySqlTransaction dbTransaction;
        private long lTransactionID;

        #endregion

        public Session(TcpClient tcClient, string sMariaDb)
        {
            this.tcClient = tcClient;
            this.nsStream = tcClient.GetStream();
            this.dbConnection = new MySqlConnection(sMariaDb);
        }

        public void Run()
        {
            try
            {
                byte bType;
                byte[] arrPayload;

                while ((arrPayload = ReadMessage(out bType)) != null)
                {
                    switch (bType)
                    {
                        case 0x12: Send(PreLogin()); break;
                        case 0x10: dbConnection.Open(); Send(Login()); break;
                        case 0x03: Send(Rpc(arrPayload)); break;
                        case 0x0E: Send(Transaction(arrPayload)); break;
                        default: throw new NotSupportedException("TDS message type " + bType);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("connection ended: " + e.Message);
            }
            finally
            {
                dbConnection.Dispose();
                tcClient.Close();
            }
        }

        #region Packets

        // Reads one message, joining its packets; null when the client has gone
        private byte[] ReadMessage(out byte bType)
        {
            MemoryStream msMessage = new MemoryStream();
            byte[] arrHeader = new byte[8];
            bType = 0;

            do
            {
                if (!ReadExactly(arrHeader))
                {
                    return (null);
                }

                bType = arrHeader[0];
                byte[] arrData = new byte[((arrHeader[2] << 8) | arrHeader[3]) - 8];
                if (!ReadExactly(arrData))
                {
                    return (null);
                }

                msMessage.Write(arrData, 0, arrData.Length);
            }
            while ((arrHeader[1] & 0x01) == 0);

            return (msMessage.ToArray());
        }

        private bool ReadExactly(byte[] arrBuffer)
        {
            try
            {
                nsStream.ReadExactly(arrBuffer);
                return (true);
            }
            catch (EndOfStreamException)
            {
                return (false);
            }
        }

        // Sends a reply as packets of type 4 (tabular result), split at the packet size
        private void Send(byte[] arrReply)
        {
            int iOffset = 0;
            byte bPacketID = 1;

            do
            {
                int iLength = Math.Min(PacketSize - 8, arrReply.Length - iOffset);
                bool bLast = iOffset + iLength == arrReply.Length;
                byte[] arrPacket = new byte[iLength + 8];

                arrPacket[0] = 0x04;
                arrPacket[1] = (byte)(bLast ? 0x01 : 0x00);
                arrPacket[2] = (byte)((iLength + 8) >> 8);
                arrPacket[3] = (byte)(iLength + 8);
                arrPacket[6] = bPacketID++;
                Array.Copy(arrReply, iOffset, arrPacket, 8, iLength);
                nsStream.Write(arrPacket, 0, arrPacket.Length);

                iOffset += iLength;
            }
            while (iOffset < arrReply.Length);
        }

        #endregion

        #region Login

        private static byte[] PreLogin()
        {
            // Option table (VERSION, ENCRYPTION, terminator), then the data: version 15.0, encryption not supported
            return (new byte[] { 0x00, 0x00, 0x0B, 0x00, 0x06, 0x01, 0x00, 0x11, 0x00, 0x01, 0xFF,
                                 0x0F, 0x00, 0x00, 0x00, 0x00, 0x00, 0x02 });
        }

        private static byte[] Login()
        {
            MemoryStream msReply = new MemoryStream();
            BinaryWriter bwReply = new BinaryWriter(msReply);

            // ENVCHANGE: collation
            bwReply.Write((byte)0xE3);
            bwReply.Write((ushort)(3 + arrCollation.Length));
            bwReply.Write((byte)7);
            bwReply.Write((byte)arrCollation.Length);
            bwReply.Write(arrCollation);
            bwReply.Write((byte)0);

            // LOGINACK: interface, TDS 7.4, program name and version
            string sProgram = "SQL Server stand-in";
            bwReply.Write((byte)0xAD);
            bwReply.Write((ushort)(1 + 4 + 1 + 2 * sProgram.Length + 4));
            bwReply.Write((byte)1);
            bwReply.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            WriteBVarChar(bwReply, sProgram);
            bwReply.Write(new byte[] { 0x0F, 0x00, 0x00, 0x00 });

            WriteDone(bwReply, 0xFD, 0, 0);
            return (msReply.ToArray());
        }

        #endregion

        #region Transactions

        private byte[] Transaction(byte[] arrPayload)
        {
            MemoryStream msReply = new MemoryStream();
            BinaryWriter bwReply = new BinaryWriter(msReply);
            ushort uRequest = BitConverter.ToUInt16(arrPayload, BitConverter.ToInt32(arrPayload, 0));

            try
            {
                byte bChange;
                if (uRequest == 5)
                {
                    dbTransaction = dbConnection.BeginTransaction();
                    lTransactionID++;
                    bChange = 8;
                }
                else if (uRequest == 7 || uRequest == 8)
                {
                    if (uRequest == 7)
                    {
                        dbTransaction.Commit();
                    }
                    else
                    {
                        dbTransaction.Rollback();
                    }

                    dbTransaction.Dispose();
                    dbTransaction = null;
                    bChange = (byte)(uRequest == 7 ? 9 : 10);
                }
                else
                {
                    throw new NotSupportedException("transaction request " + uRequest);
                }

                // ENVCHANGE: the transaction id as new value on begin, as old value on commit or rollback
                bwReply.Write((byte)0xE3);
                bwReply.Write((ushort)11);
                bwReply.Write(bChange);
                if (bChange != 8)
                {
                    bwReply.Write((byte)0);
                }

                bwReply.Write((byte)8);
                bwReply.Write(lTransactionID);
                if (bChange == 8)
                {
                    bwReply.Write((byte)0);
                }

                WriteDone(bwReply, 0xFD, 0, 0);
            }
            catch (Exception e)
            {
                WriteError(bwReply, e);
                WriteDone(bwReply, 0xFD, 0x02, 0);
            }

            return (msReply.ToArray());
        }

        #endregion

        #region Stored Procedure Calls

        private byte[] Rpc(byte[] arrPayload)
        {
            MemoryStream msReply = new MemoryStream();
            BinaryWriter bwReply = new BinaryWriter(msReply);
            int iPos = BitConverter.ToInt32(arrPayload, 0);

            // Procedure name, then the option flags
            int iNameLength = BitConverter.ToUInt16(arrPayload, iPos);
            string sProcedure = Encoding.Unicode.GetString(arrPayload, iPos + 2, 2 * iNameLength);
            iPos += 2 + 2 * iNameLength + 2;

            MySqlCommand cmdCall = new MySqlCommand(sProcedure, dbConnection, dbTransaction);
            cmdCall.CommandType = CommandType.StoredProcedure;
            List<string> lstNames = new List<string>();

            try
            {
                while (iPos < arrPayload.Length)
                {
                    string sName = Encoding.Unicode.GetString(arrPayload, iPos + 1, 2 * arrPayload[iPos]);
                    iPos += 1 + 2 * arrPayload[iPos];
                    bool bOutput = (arrPayload[iPos++] & 0x01) != 0;

                    MySqlParameter mpParam = cmdCall.Parameters.AddWithValue(sName.TrimStart('@'), ReadValue(arrPayload, ref iPos));
                    mpParam.Direction = bOutput ? ParameterDirection.Output : ParameterDirection.Input;
                    lstNames.Add(sName);
                }

                long lRows = 0;
                using (MySqlDataReader drReader = cmdCall.ExecuteReader())
                {
                    do
                    {
                        if (drReader.FieldCount > 0)
                        {
                            lRows = WriteResultSet(bwReply, drReader);
                        }
                    }
                    while (drReader.NextResult());
                }

                // RETURNVALUE per output parameter, under the name the client sent
                for (int i = 0; i < lstNames.Count; i++)
                {
                    if (cmdCall.Parameters[i].Direction != ParameterDirection.Output)
                    {
                        continue;
                    }

                    object oValue = cmdCall.Parameters[i].Value;
                    bwReply.Write((byte)0xAC);
                    bwReply.Write((ushort)i);
                    WriteBVarChar(bwReply, lstNames[i]);
                    bwReply.Write((byte)0x01);
                    bwReply.Write(0);
                    bwReply.Write((ushort)0x0001);
                    bwReply.Write(new byte[] { 0x26, 0x04 });
                    WriteInt(bwReply, oValue, 4);
                }

                WriteDone(bwReply, 0xFE, 0x10, lRows);
            }
            catch (Exception e)
            {
                WriteError(bwReply, e);
                WriteDone(bwReply, 0xFE, 0x02, 0);
            }

            return (msReply.ToArray());
        }

        // Reads one parameter's TYPE_INFO and value
        private static object ReadValue(byte[] arrPayload, ref int iPos)
        {
            byte bType = arrPayload[iPos++];
            int iLength;

            switch (bType)
            {
                case 0x26:
                case 0x68:
                case 0x6F:
                    // Int, Bit, DateTime: max length, then value length (0 = NULL)
                    iLength = arrPayload[iPos + 1];
                    iPos += 2 + iLength;
                    if (iLength == 0)
                    {
                        return (DBNull.Value);
                    }

                    int iStart = iPos - iLength;
                    if (bType == 0x68)
                    {
                        return (arrPayload[iStart] != 0);
                    }

                    if (bType == 0x6F)
                    {
                        return (new SqlDateTime(BitConverter.ToInt32(arrPayload, iStart), BitConverter.ToInt32(arrPayload, iStart + 4)).Value);
                    }

                    return (iLength == 8 ? BitConverter.ToInt64(arrPayload, iStart) : (object)BitConverter.ToInt32(arrPayload, iStart));

                case 0x63:
                    // NText: max length, collation, byte count (-1 = NULL), UCS-2
                    iLength = BitConverter.ToInt32(arrPayload, iPos + 9);
                    iPos += 13;
                    if (iLength == -1)
                    {
                        return (DBNull.Value);
                    }

                    iPos += iLength;
                    return (Encoding.Unicode.GetString(arrPayload, iPos - iLength, iLength));

                case 0xA7:
                    // VarChar: max length, collation, byte count (0xFFFF = NULL), code page 1252
                    iLength = BitConverter.ToUInt16(arrPayload, iPos + 7);
                    iPos += 9;
                    if (iLength == 0xFFFF)
                    {
                        return (DBNull.Value);
                    }

                    iPos += iLength;
                    return (Encoding.GetEncoding(1252).GetString(arrPayload, iPos - iLength, iLength));

                default:
                    throw new NotSupportedException("parameter type 0x" + bType.ToString("X2"));
            }
        }

        // COLMETADATA, a ROW per row and DONEINPROC; returns the row count
        private static long WriteResultSet(BinaryWriter bwReply, MySqlDataReader drReader)
        {
            Type[] arrTypes = new Type[drReader.FieldCount];

            bwReply.Write((byte)0x81);
            bwReply.Write((ushort)arrTypes.Length);
            for (int i = 0; i < arrTypes.Length; i++)
            {
                arrTypes[i] = drReader.GetFieldType(i);
                bwReply.Write(0);
                bwReply.Write((ushort)0x0001);

                if (arrTypes[i] == typeof(int)) bwReply.Write(new byte[] { 0x26, 0x04 });
                else if (arrTypes[i] == typeof(long)) bwReply.Write(new byte[] { 0x26, 0x08 });
                else if (arrTypes[i] == typeof(DateTime)) bwReply.Write(new byte[] { 0x6F, 0x08 });
                else if (arrTypes[i] == typeof(bool)) bwReply.Write(new byte[] { 0x68, 0x01 });
                else
                {
                    bwReply.Write((byte)0xE7);
                    bwReply.Write((ushort)8000);
                    bwReply.Write(arrCollation);
                }

                WriteBVarChar(bwReply, drReader.GetName(i));
            }

            long lRows = 0;
            while (drReader.Read())
            {
                bwReply.Write((byte)0xD1);
                for (int i = 0; i < arrTypes.Length; i++)
                {
                    object oValue = drReader.GetValue(i);

                    if (arrTypes[i] == typeof(int)) WriteInt(bwReply, oValue, 4);
                    else if (arrTypes[i] == typeof(long)) WriteInt(bwReply, oValue, 8);
                    else if (oValue == DBNull.Value && (arrTypes[i] == typeof(DateTime) || arrTypes[i] == typeof(bool))) bwReply.Write((byte)0);
                    else if (arrTypes[i] == typeof(DateTime))
                    {
                        SqlDateTime sdtValue = new SqlDateTime((DateTime)oValue);
                        bwReply.Write((byte)8);
                        bwReply.Write(sdtValue.DayTicks);
                        bwReply.Write(sdtValue.TimeTicks);
                    }
                    else if (arrTypes[i] == typeof(bool))
                    {
                        bwReply.Write((byte)1);
                        bwReply.Write((bool)oValue);
                    }
                    else if (oValue == DBNull.Value) bwReply.Write((ushort)0xFFFF);
                    else
                    {
                        byte[] arrText = Encoding.Unicode.GetBytes(Convert.ToString(oValue, CultureInfo.InvariantCulture));
                        bwReply.Write((ushort)arrText.Length);
                        bwReply.Write(arrText);
                    }
                }

                lRows++;
            }

            WriteDone(bwReply, 0xFF, 0x11, lRows);
            return (lRows);
        }

        #endregion

        #region Tokens

        private static void WriteInt(BinaryWriter bwReply, object oValue, byte bLength)
        {
            if (oValue == null || oValue == DBNull.Value)
            {
                bwReply.Write((byte)0);
            }
            else if (bLength == 4)
            {
                bwReply.Write(bLength);
                bwReply.Write(Convert.ToInt32(oValue));
            }
            else
            {
                bwReply.Write(bLength);
                bwReply.Write(Convert.ToInt64(oValue));
            }
        }

        private static void WriteBVarChar(BinaryWriter bwReply, string sText)
        {
            bwReply.Write((byte)sText.Length);
            bwReply.Write(Encoding.Unicode.GetBytes(sText));
        }

        private static void WriteDone(BinaryWriter bwReply, byte bToken, ushort uStatus, long lRows)
        {
            bwReply.Write(bToken);
            bwReply.Write(uStatus);
            bwReply.Write((ushort)0);
            bwReply.Write(lRows);
        }

        // ERROR: number, state, class 16, message, server name, procedure name, line
        private static void WriteError(BinaryWriter bwReply, Exception e)
        {
            string sMessage = e.Message;
            string sServer = "standin";
            MySqlException meError = e as MySqlException;

            bwReply.Write((byte)0xAA);
            bwReply.Write((ushort)(4 + 1 + 1 + 2 + 2 * sMessage.Length + 1 + 2 * sServer.Length + 1 + 4));
            bwReply.Write(meError != null ? meError.Number : 50000);
            bwReply.Write((byte)1);
            bwReply.Write((byte)16);
            bwReply.Write((ushort)sMessage.Length);
            bwReply.Write(Encoding.Unicode.GetBytes(sMessage));
            WriteBVarChar(bwReply, sServer);
            bwReply.Write((byte)0);
            bwReply.Write(0);
        }

        #endregion
    }
}
