using System.Net.Sockets;

/// <summary>
/// State of one asynchronous tracking send: the socket and the line to send.
/// </summary>
public class AsyncClientData
{
    public Socket Client;
    public string Data;
}
