/*
 * Sends one-line metrics of the form name:value|type to a tracking server over TCP. The public
 * TrySend skips the editor and offline devices and prefixes "pc" on non-mobile builds. It then
 * writes the line synchronously or passes it to a shared async logger. The async path resolves the
 * host once, caches an IPv4 address, and opens a new socket for each message. Errors are swallowed
 * and printed to the page console only when verbose is true.
 */
using System.Net;
using System;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using System.IO;

class RealTimeAsyncTcpLogger
{
    private string host;
    private int port;
    private static bool verbose;

    public RealTimeAsyncTcpLogger(int port, string host)
    {
        this.port = port;
        this.host = host;
    }

    /// <summary>
    /// Shared by all instances; once it is set, later sends skip the DNS lookup.
    /// </summary>
    private static IPAddress trackingServer = null;
    public static void SetTrackingServer(IPAddress host)
    {
        trackingServer = host;
    }

    public void TrySend(string trackingString)
    {
        if (trackingServer == null)
        {
            // The message travels as the async state and is sent from HostCallback after the
            // lookup; calls made before the first lookup finishes each start their own lookup.
            Dns.BeginGetHostEntry(this.host, new AsyncCallback(this.HostCallback), trackingString);
        }
        else
        {
            doSend(trackingString);
        }
    }
    private void doSend(string trackingString)
    {
        try
        {
            if (verbose) Application.ExternalCall("console.log", string.Format("RealTimeAsyncTcpLogger - TrySend: {0}", trackingString));

            IPEndPoint endpoint = new IPEndPoint(trackingServer, port);
            Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // Bundles the socket with the message, so ConnectCallback gets both.
            AsyncClientData data = new AsyncClientData {Client = client, Data = trackingString};
            client.BeginConnect(endpoint, new AsyncCallback(ConnectCallback), data);
        }
        catch (Exception e)
        {
            if (verbose) Application.ExternalCall("console.log", string.Format("RealTimeAsyncTcpLogger - TrySend: Error - {0}", e.ToString()));
        }
    }
    private void HostCallback(IAsyncResult ar)
    {
        try
        {
            // Takes the first IPv4 address, since the socket is IPv4-only.
            trackingServer = Array.Find(Dns.EndGetHostEntry(ar).AddressList, a => a.AddressFamily == AddressFamily.InterNetwork);

            if (verbose) Application.ExternalCall("console.log", "found ip for tracking server " + trackingServer);

            // If no IPv4 address was found, trackingServer stays null and the next TrySend
            // resolves the host again.
            doSend((string)ar.AsyncState);
        }
        catch (Exception e)
        {
            if (verbose) Application.ExternalCall("console.log", "something broke while trying to get dns entry for trackingserver " + e.ToString());
        }

    }
    private void ConnectCallback(IAsyncResult ar)
    {
        try
        {
            AsyncClientData state = (AsyncClientData)ar.AsyncState;
            Socket client = state.Client;
            client.EndConnect(ar);
            // Appends a newline, as the synchronous path does.
            Send(client, string.Format("{0}\n", state.Data));
        }
        catch (Exception e)
        {
            ((AsyncClientData)ar.AsyncState).Client.Close();
            if (verbose) Application.ExternalCall("console.log", string.Format("RealTimeAsyncTcpLogger - ConnectCallback: ERROR - {0}", e.ToString()));
        }
    }
    private static void Send(Socket client, string data)
    {
        // ASCII encoding turns any non-ASCII character into '?'.
        byte[] byteData = Encoding.ASCII.GetBytes(data);
        client.BeginSend(byteData, 0, byteData.Length, 0, new AsyncCallback(SendCallback), client);
    }
    private static void SendCallback(IAsyncResult ar)
    {
        try
        {
            Socket client = (Socket)ar.AsyncState;
            client.EndSend(ar);
            // Shuts down the send side before closing, so the server sees the end of the stream
            // after the line.
            client.Shutdown(SocketShutdown.Send);
            client.Close();
        }
        catch (Exception e)
        {
            if (verbose) Application.ExternalCall("console.log", string.Format("RealTimeAsyncTcpLogger - SendCallback: ERROR - {0}", e.ToString()));
        }
    }
}

public class RealTimeTcpLogger
{
    private static RealTimeAsyncTcpLogger _logger;
    /// <summary>
    /// Static initializers read the "AppSettings" text asset the first time the class is used; host
    /// and port fall back to built-in defaults when their keys are absent.
    /// </summary>
    private static Newtonsoft.Json.Linq.JObject settings = Newtonsoft.Json.Linq.JObject.Parse(Resources.Load<TextAsset>("AppSettings").text);
    private static string host = settings.Value<string>("trackingHost") ?? "tracking.example";
    private static int port = settings.Value<int?>("trackingPort") ?? 8125;

    public static void TrySend(string trackingingString, bool async = true, bool autoStart = true, bool echo = true)
    {
        // Nothing is sent from the editor or when the network is unreachable.
        if (Application.isEditor) return;
        if (Application.internetReachability == NetworkReachability.NotReachable) return;

		if(!Application.isMobilePlatform)
		{
			// On non-mobile builds "x.y:1|c" becomes "pcx.y:1|c".
			trackingingString="pc"+trackingingString;
		}

        if (async)
        {
            if (_logger == null)
            {
                // Created on the first async send and reused afterwards.
                _logger = new RealTimeAsyncTcpLogger(port, host);
            }
            _logger.TrySend(trackingingString);
        }
        else
        {
            try
            {
                // Blocks while connecting and writing, and drops any failure silently.
                TcpClient client = new TcpClient(host, port);
                NetworkStream ns = client.GetStream();
                StreamWriter sw = new StreamWriter(ns);
                sw.Write(string.Format("{0}\n", trackingingString));
                sw.Flush();
                client.Close();
                sw.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
