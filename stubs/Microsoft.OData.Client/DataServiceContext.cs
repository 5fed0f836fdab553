// Stands in for the OData v4 client's DataServiceContext and its responses, requests and errors: a
// query is sent as an HTTP GET (HttpWebRequest) to the service root plus the query's path and options,
// the answer's JSON "value" is read into the entity type, and "@odata.nextLink" gives the continuation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.OData.Client
{
    public class DataServiceContext
    {
        public DataServiceContext(Uri serviceRoot)
        {
            BaseUri = serviceRoot;
        }

        public Uri BaseUri { get; private set; }

        public ICredentials Credentials { get; set; }

        public event EventHandler<SendingRequest2EventArgs> SendingRequest2;

        public DataServiceQuery<T> CreateQuery<T>(string resourcePath)
        {
            return new DataServiceQuery<T>(this, resourcePath);
        }

        public QueryOperationResponse<T> Execute<T>(DataServiceQueryContinuation<T> continuation)
        {
            return Execute<T>(continuation.NextLinkUri);
        }

        internal QueryOperationResponse<T> Execute<T>(Uri requestUri)
        {
            var request = (HttpWebRequest)WebRequest.Create(requestUri);
            request.Method = "GET";
            request.Accept = "application/json";
            if (Credentials != null)
                request.Credentials = Credentials;
            SendingRequest2?.Invoke(this, new SendingRequest2EventArgs(new HttpWebRequestMessage(request)));
            var query = new DataServiceRequest(requestUri);
            try
            {
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    var body = JObject.Load(new JsonTextReader(reader) { DateParseHandling = DateParseHandling.None });
                    var items = body["value"] == null ? new List<T> { body.ToObject<T>() } : body["value"].ToObject<List<T>>();
                    var next = (string)body["@odata.nextLink"];
                    var continuation = next == null ? null : new DataServiceQueryContinuation<T>(new Uri(requestUri, next));
                    return new QueryOperationResponse<T>(query, (int)response.StatusCode, items, continuation);
                }
            }
            catch (WebException ex)
            {
                var failed = ex.Response as HttpWebResponse;
                string message = ex.Message;
                if (failed != null)
                {
                    using (var reader = new StreamReader(failed.GetResponseStream()))
                    {
                        try { message = (string)JObject.Parse(reader.ReadToEnd()).SelectToken("error.message") ?? message; }
                        catch (JsonException) { }
                    }
                }
                throw new DataServiceQueryException(message, ex, new QueryOperationResponse(query, failed == null ? 0 : (int)failed.StatusCode));
            }
        }
    }

    public class SendingRequest2EventArgs : EventArgs
    {
        public SendingRequest2EventArgs(HttpWebRequestMessage requestMessage)
        {
            RequestMessage = requestMessage;
        }

        public HttpWebRequestMessage RequestMessage { get; private set; }
    }

    public class HttpWebRequestMessage
    {
        public HttpWebRequestMessage(HttpWebRequest request)
        {
            HttpWebRequest = request;
        }

        public HttpWebRequest HttpWebRequest { get; private set; }

        public void SetHeader(string headerName, string headerValue)
        {
            if (string.Equals(headerName, "User-Agent", StringComparison.OrdinalIgnoreCase))
                HttpWebRequest.UserAgent = headerValue;
            else
                HttpWebRequest.Headers[headerName] = headerValue;
        }
    }

    public class DataServiceRequest
    {
        public DataServiceRequest(Uri requestUri)
        {
            RequestUri = requestUri;
        }

        public Uri RequestUri { get; private set; }
    }

    public class QueryOperationResponse
    {
        public QueryOperationResponse(DataServiceRequest query, int statusCode)
        {
            Query = query;
            StatusCode = statusCode;
        }

        public DataServiceRequest Query { get; private set; }

        public int StatusCode { get; private set; }
    }

    public class QueryOperationResponse<T> : QueryOperationResponse, IEnumerable<T>
    {
        readonly List<T> items;
        readonly DataServiceQueryContinuation<T> continuation;

        internal QueryOperationResponse(DataServiceRequest query, int statusCode, List<T> items, DataServiceQueryContinuation<T> continuation)
            : base(query, statusCode)
        {
            this.items = items;
            this.continuation = continuation;
        }

        public DataServiceQueryContinuation<T> GetContinuation()
        {
            return continuation;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class DataServiceQueryContinuation<T>
    {
        internal DataServiceQueryContinuation(Uri nextLinkUri)
        {
            NextLinkUri = nextLinkUri;
        }

        public Uri NextLinkUri { get; private set; }
    }

    public class DataServiceQueryException : InvalidOperationException
    {
        public DataServiceQueryException(string message, Exception innerException, QueryOperationResponse response)
            : base(message, innerException)
        {
            Response = response;
        }

        public QueryOperationResponse Response { get; private set; }
    }
}
