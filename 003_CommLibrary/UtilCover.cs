using System;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;

namespace CommLibrary
{
    /// <summary>
    /// Byte/string helpers. Names travel in fixed-length buffers in the system's ANSI code page
    /// (the pages write them with Encoding.Default), padded with zeros.
    /// </summary>
    public static class UtilCover
    {
        // The text of the first len bytes, up to the first zero.
        public static string bytesToString(byte[] data, int len)
        {
            int n = Math.Min(len, data.Length);
            int end = Array.IndexOf(data, (byte)0, 0, n);
            return Encoding.Default.GetString(data, 0, end < 0 ? n : end);
        }

        public static string BytesToString(byte[] data, int len, bool trim)
        {
            string s = bytesToString(data, len);
            return trim ? s.Trim() : s;
        }

        // The string in exactly len bytes, cut or zero-padded; null for no string.
        public static byte[] stringToBytes(string s, int len)
        {
            if (s == null)
                return null;
            byte[] b = new byte[len];
            byte[] text = Encoding.Default.GetBytes(s);
            Array.Copy(text, b, Math.Min(len, text.Length));
            return b;
        }

        public static string StringRemoveLine(string s)
        {
            return s.Replace("\r", "").Replace("\n", "");
        }

        public static string byteToHexStr(byte[] data, int len)
        {
            return byteToHexStr(data, 0, len);
        }

        // Bytes start to end-1.
        public static string byteToHexStr(byte[] data, int start, int end)
        {
            return BitConverter.ToString(data, start, end - start).Replace('-', ' ');
        }

        public static void printbytes(string title, byte[] data)
        {
            Debug.WriteLine(title + byteToHexStr(data, data.Length));
        }

        // The rows one after another.
        public static byte[] DoubleArrayToArray(byte[][] data)
        {
            return data.SelectMany(row => row).ToArray();
        }
    }

    public static class IPProces
    {
        public static void printAryByte(string title, byte[] data)
        {
            UtilCover.printbytes(title, data);
        }

        // This machine's first IPv4 address on a working interface other than loopback.
        public static string getIPAddress()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                .Select(a => a.Address.ToString()).FirstOrDefault();
        }
    }
}
