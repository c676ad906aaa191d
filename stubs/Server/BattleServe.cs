// One battle connection. Frames are [length][type][status] as big-endian ints, then the message's
// protocol-buffer bytes (length counts what follows it). A beat (type 0) is echoed.
// The team rooms (Rooms.cs), queues and fights (Fights.cs) are kept; each other request is answered
// with its reply type (request + 1) and status 0, which the client reads as refused.
using System.Net.Sockets;

public partial class Battle
{
    static int ReadInt(Stream s)
    {
        var b = new byte[4];
        int n = 0;
        while (n < 4)
        {
            int r = s.Read(b, n, 4 - n);
            if (r <= 0) throw new EndOfStreamException();
            n += r;
        }
        return (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3];
    }

    static void WriteFrame(Stream s, int type, int status, byte[] body)
    {
        var frame = new MemoryStream();
        foreach (var v in new[] { body.Length + 8, type, status })
        {
            frame.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
        }
        frame.Write(body);
        s.Write(frame.ToArray());
    }

    void Serve(TcpClient client)
    {
        using (client)
        {
            var stream = client.GetStream();
            try
            {
                while (true)
                {
                    int length = ReadInt(stream);
                    int type = ReadInt(stream);
                    ReadInt(stream);
                    var body = new byte[length - 8];
                    for (int n = 0; n < body.Length;)
                    {
                        int r = stream.Read(body, n, body.Length - n);
                        if (r <= 0) throw new EndOfStreamException();
                        n += r;
                    }
                    if (!Rooms(stream, type, body) && !Fights(stream, type, body)) Tell(stream, type == 0 ? 0 : type + 1, 0, new byte[0]);
                }
            }
            catch (IOException)
            {
            }
            Leave(stream);
        }
    }
}
