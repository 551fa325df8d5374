// Stand-in for the Moralis Unity SDK's entry points (Moralis, client, cloud functions, queries): a small working
// backend over the in-memory store in MoralisStore.cs; no network. Not the vendor's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MoralisUnity.Platform.Objects;
using MoralisUnity.Platform.Queries;

namespace MoralisUnity
{
    public class MoralisFailureException : Exception
    {
        public MoralisFailureException(string message) : base(message) { }
    }

    public static class Moralis
    {
        // Keeps the server URL, app id and (server) key it is given (MoralisStore.ServerUrl/AppId/Key); nothing is contacted.
        public static void Start(string serverUrl, string appId, string key = null) { MoralisStore.Start(serverUrl, appId, key); }

        public static MoralisClient GetClient() => MoralisStore.Client;

        public static Task<MoralisQuery<T>> Query<T>() where T : MoralisObject
            => Task.FromResult(new MoralisQuery<T>());

        public static T Create<T>(object[] parameters = null) where T : MoralisObject
            => (T)Activator.CreateInstance(typeof(T), parameters ?? Array.Empty<object>());

        // Wrong username or password: no exception; the result is null and nobody stays signed in.
        public static Task<MoralisUser> LogInAsync(string username, string password)
            => Task.FromResult(MoralisStore.LogIn(username, password));

        public static Task<MoralisUser> GetUserAsync() => Task.FromResult(MoralisStore.CurrentUser);

        public static Task LogOutAsync() { MoralisStore.LogOut(); return Task.CompletedTask; }
    }

    public class MoralisClient
    {
        public MoralisCloud Cloud { get; } = new MoralisCloud();

        // Records the request in MoralisStore.PasswordResetEmails; an email no user has throws MoralisFailureException.
        public Task RequestPasswordResetAsync(string email) { MoralisStore.RequestPasswordReset(email); return Task.CompletedTask; }
    }

    public class MoralisCloud
    {
        // Runs a function of MoralisStore.CloudFunctions; a dictionary result fills T's public fields/properties by name.
        public Task<T> RunAsync<T>(string name, IDictionary<string, object> parameters)
            => Task.FromResult((T)MoralisStore.ConvertTo(MoralisStore.RunCloud(name, parameters), typeof(T)));
    }
}

namespace MoralisUnity.Platform.Queries
{
    // Immutable: every method returns a new query, so one base query can be reused for several lookups.
    public class MoralisQuery<T> where T : MoralisObject
    {
        readonly List<Func<MoralisObject, bool>> filters = new List<Func<MoralisObject, bool>>();
        readonly List<(string key, bool descending)> order = new List<(string, bool)>();
        int limit = -1;

        MoralisQuery<T> With(Action<MoralisQuery<T>> change)
        {
            var q = new MoralisQuery<T>();
            q.filters.AddRange(filters); q.order.AddRange(order); q.limit = limit;
            change(q);
            return q;
        }

        MoralisQuery<T> Where(string key, Func<object, bool> test) => With(q => q.filters.Add(o => test(MoralisStore.GetValue(o, key))));

        public MoralisQuery<T> WhereEqualTo(string key, object value) => Where(key, v => MoralisStore.ValuesEqual(v, value));
        public MoralisQuery<T> OrderByDescending(string key) => With(q => { q.order.Clear(); q.order.Add((key, true)); });
        public MoralisQuery<T> Limit(int count) => With(q => q.limit = count);

        List<T> Run(bool paged)
        {
            IEnumerable<MoralisObject> rows = MoralisStore.Table(typeof(T)).Where(o => filters.All(f => f(o)));
            if (order.Count > 0)
            {
                var list = rows.ToList();
                var keys = order;
                // Stable sort: rows that tie on every key keep their store (insertion) order.
                rows = list.Select((o, i) => (o, i)).OrderBy(p => p, Comparer<(MoralisObject o, int i)>.Create((a, b) =>
                {
                    foreach (var (key, desc) in keys)
                    {
                        int c = MoralisStore.CompareValues(MoralisStore.GetValue(a.o, key), MoralisStore.GetValue(b.o, key));
                        if (c != 0) return desc ? -c : c;
                    }
                    return a.i.CompareTo(b.i);
                })).Select(p => p.o);
            }
            if (paged)
            {
                if (limit >= 0) rows = rows.Take(limit);
            }
            return rows.Select(o => (T)MoralisStore.Fetched(o)).ToList();
        }

        // The result is a List<T> (callers may cast it).
        public Task<IEnumerable<T>> FindAsync() => Task.FromResult<IEnumerable<T>>(Run(true));

        // The first matching row, or null when none matches.
        public Task<T> FirstAsync() => Task.FromResult(With(q => q.limit = 1).Run(true).FirstOrDefault());
    }
}
