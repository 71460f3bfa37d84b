// Stand-in for Photon PUN: the values a view's observer writes in OnPhotonSerializeView (writing)
// or reads back in the same order (reading).
using System;
using System.Collections.Generic;

public class PhotonStream
{
    private readonly List<object> m_Data;
    private int m_ReadIndex;

    public PhotonStream(bool write, object[] incomingData)
    {
        isWriting = write;
        m_Data = incomingData == null ? new List<object>() : new List<object>(incomingData);
    }

    public bool isWriting { get; private set; }

    public void SendNext(object obj)
    {
        if (!isWriting)
        {
            throw new InvalidOperationException("SendNext on a reading PhotonStream.");
        }
        m_Data.Add(obj);
    }

    public object ReceiveNext()
    {
        if (isWriting)
        {
            throw new InvalidOperationException("ReceiveNext on a writing PhotonStream.");
        }
        return m_Data[m_ReadIndex++];
    }
}
