/*
 * Holds download and upload counts tagged with a size unit, and can produce a scaled copy or a
 * padded log line. Format copies the counts and divides by 1024 once per unit step, while the unit
 * itself only labels the numbers that Log prints.
 */
using UnityEngine;
using System;

[System.Serializable]
public class NetworkTrafic {
    public enum SIZE
    {
        BYTE,
        KBYTE,
        MBYTE,
        GBYTE,
        TBYTE,
    }
    SIZE size;
    [SerializeField]ulong mDownload;
    [SerializeField]ulong mUpload;

    public NetworkTrafic(SIZE size = SIZE.BYTE, ulong defaultDownload = 0, ulong defaultUpload = 0)
    {
        this.size = size;
        mDownload = defaultDownload;
        mUpload = defaultUpload;
    }

    public ulong Download { get { return mDownload; } set { mDownload = value; } }
    public ulong Upload { get { return mUpload; } set { mUpload = value; } }

    public string Log()
    {
        string s = string.Empty;
        // The format {0,-20} left-aligns the number and unit in a 20-character field, so repeated
        // log lines stay in columns.
        string d = string.Format("{0,-20}",mDownload.ToString()+" " + size);
        string u = string.Format("{0,-20}", mUpload.ToString() + " " + size);
        s += "Download: " + d + " Upload: " + u;
        return s;
    }
    public NetworkTrafic Format(SIZE size=SIZE.BYTE)
    {
        NetworkTrafic nt = new NetworkTrafic(size, Download, Upload);

        // The enum value gives the number of 1024 steps, and integer division drops each
        // remainder. For example, KBYTE turns 5000 into 4, and MBYTE divides twice.
        for (int i = 0; i < (int)size; i++)
        {
            nt.Download = nt.Download / 1024;
            nt.Upload = nt.Upload / 1024;
        }
        return nt;
    }
}
