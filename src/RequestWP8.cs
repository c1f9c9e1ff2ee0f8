/*
 * Holds request and response fields plus two reset events; PostRequest returns a freshly
 * constructed HTTP.Response regardless of its argument.
 */
using System.Threading;

public class RequestWP8
{
    HTTP.Request httpRequest;
    HTTP.Response httpResponse;
    System.Threading.AutoResetEvent reqDone;
    System.Threading.AutoResetEvent respDone;

    public RequestWP8()
    {
    }

    public HTTP.Response PostRequest(HTTP.Request req)
    {
        return new HTTP.Response();
    }   
}
