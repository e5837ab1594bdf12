// Stand-in for Firebase Cloud Functions (Firebase.Functions): the one callable the game uses, "getTime", answers this machine's clock; no network.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.Functions
{
    public sealed class FirebaseFunctions
    {
        static readonly FirebaseFunctions defaultInstance = new FirebaseFunctions();

        public static FirebaseFunctions DefaultInstance { get { return defaultInstance; } }

        public HttpsCallableReference GetHttpsCallable(string name)
        {
            return new HttpsCallableReference(name);
        }
    }

    public sealed class HttpsCallableReference
    {
        readonly string name;

        internal HttpsCallableReference(string name)
        {
            this.name = name;
        }

        public Task<HttpsCallableResult> CallAsync(object data)
        {
            if (name != "getTime")
            {
                return Task.FromException<HttpsCallableResult>(new InvalidOperationException("No local function named " + name));
            }
            // The server's answer: its current time as text, which the game reads back with Convert.ToDateTime.
            var result = new Dictionary<string, object> { { "formattedDateAndTime", DateTime.Now.ToString() } };
            return Task.FromResult(new HttpsCallableResult(result));
        }
    }

    public sealed class HttpsCallableResult
    {
        internal HttpsCallableResult(object data)
        {
            Data = data;
        }

        public object Data { get; }
    }
}
