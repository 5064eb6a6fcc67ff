/*
 * Connects the IMyAPI interface to Refit. A module initializer registers a factory for the nested
 * FollowTvShowAppInterfaceIMyAPI class, and RestService uses that factory to create clients. Each
 * interface method packs its parameters into an object array and asks the shared IRequestBuilder
 * for the request function matching the method's name and parameter types. It then runs that
 * function against the HttpClient and casts the returned object to the declared Task type. Every
 * method exists twice, once public and once as an explicit interface implementation, with
 * identical bodies.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Threading.Tasks;

#pragma warning disable
namespace Refit.Implementation {
/// <summary>
/// These attributes keep the class out of coverage reports, make the debugger step over it, hide it
/// from IntelliSense and apply PreserveAttribute from below.
/// </summary>
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
[global::System.Reflection.Obfuscation(Exclude=true)]
[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
[global::FollowTvShowAppRefitInternalGenerated.Preserve]
static class Generated
{
    /// <summary>
    /// Registers the client below with Refit when the assembly loads, so RestService.For finds it.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize()
    {
        // The lambda receives the HttpClient and IRequestBuilder that RestService supplies and
        // returns a new client object on each call. Clients therefore share nothing except what
        // those two arguments carry.
        global::Refit.RestService.RegisterGeneratedFactory<global::FollowTvShowApp.Interface.IMyAPI>(
            (client, requestBuilder) => new FollowTvShowAppInterfaceIMyAPI(client, requestBuilder));
    }

    /// <summary>
    /// A nested class with no access modifier is private, so outside code reaches it only through
    /// IMyAPI. Instances come from the factory registered above.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Reflection.Obfuscation(Exclude=true)]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::FollowTvShowAppRefitInternalGenerated.Preserve]
    class FollowTvShowAppInterfaceIMyAPI : global::FollowTvShowApp.Interface.IMyAPI
    {
        /// <summary>
        /// Set once in the constructor, it turns a method name and a parameter-type list into a
        /// function that performs the call declared for that method on IMyAPI.
        /// </summary>
        readonly IRequestBuilder requestBuilder;

        public FollowTvShowAppInterfaceIMyAPI(global::System.Net.Http.HttpClient client, IRequestBuilder requestBuilder)
        {
            Client = client;
            this.requestBuilder = requestBuilder;
        }

        /// <summary>
        /// Handed to every request function, so all calls made by this instance share this one
        /// HttpClient.
        /// </summary>
        public System.Net.Http.HttpClient Client { get; }

        /// <summary>
        /// GetTrends takes no parameters, so both the argument array and the Type[] are empty, and
        /// the lookup rests on the name with an empty type list.
        /// </summary>
        public Task<global::System.Collections.Generic.List<FollowTvShowApp.Model.Trending.Trending>> GetTrends()
        {
            var arguments = new object[] {  };
            // The Type[] must list the interface method's parameter types in order. Together with
            // the name, it selects the method and tells overloads apart.
            var func = requestBuilder.BuildRestResultFuncForMethod("GetTrends", new Type[] {  });
            // The function returns object. Task<T> is not covariant, so this cast succeeds only if
            // the returned task's type is exactly Task<List<Trending>>; otherwise it throws
            // InvalidCastException.
            return (Task<global::System.Collections.Generic.List<FollowTvShowApp.Model.Trending.Trending>>)func(Client, arguments);
        }

        /// <summary>
        /// query is the single argument. A null query goes into the array as null, with no check in
        /// this method.
        /// </summary>
        public Task<global::System.Collections.Generic.List<FollowTvShowApp.Model.Search.Search>> GetShow(string query)
        {
            var arguments = new object[] { query };
            var func = requestBuilder.BuildRestResultFuncForMethod("GetShow", new Type[] { typeof(string) });
            return (Task<global::System.Collections.Generic.List<FollowTvShowApp.Model.Search.Search>>)func(Client, arguments);
        }

        /// <summary>
        /// traktId is boxed into the object array, matching the typeof(int) entry in the type list.
        /// </summary>
        public Task<global::FollowTvShowApp.Model.Summary.SummaryShow> GetSummary(int traktId)
        {
            var arguments = new object[] { traktId };
            var func = requestBuilder.BuildRestResultFuncForMethod("GetSummary", new Type[] { typeof(int) });
            return (Task<global::FollowTvShowApp.Model.Summary.SummaryShow>)func(Client, arguments);
        }

        public Task<global::System.Collections.Generic.List<FollowTvShowApp.Model.Seasons.SeasonSummary>> GetSeasonSummaries(int traktId)
        {
            var arguments = new object[] { traktId };
            var func = requestBuilder.BuildRestResultFuncForMethod("GetSeasonSummaries", new Type[] { typeof(int) });
            return (Task<global::System.Collections.Generic.List<FollowTvShowApp.Model.Seasons.SeasonSummary>>)func(Client, arguments);
        }

        /// <summary>
        /// The arguments keep the order traktId, then seasonNum. Both are int, so swapping the
        /// array entries would send the season number as the show id without any type mismatch
        /// showing it.
        /// </summary>
        public Task<global::System.Collections.Generic.List<FollowTvShowApp.Model.Episodes.EpisodesShow>> GetEpisodes(int traktId, int seasonNum)
        {
            var arguments = new object[] { traktId, seasonNum };
            var func = requestBuilder.BuildRestResultFuncForMethod("GetEpisodes", new Type[] { typeof(int), typeof(int) });
            return (Task<global::System.Collections.Generic.List<FollowTvShowApp.Model.Episodes.EpisodesShow>>)func(Client, arguments);
        }

        public Task<global::FollowTvShowApp.Model.FanartTv.FanartTv> GetFanarts(int tvDbId)
        {
            var arguments = new object[] { tvDbId };
            var func = requestBuilder.BuildRestResultFuncForMethod("GetFanarts", new Type[] { typeof(int) });
            return (Task<global::FollowTvShowApp.Model.FanartTv.FanartTv>)func(Client, arguments);
        }

        /// <summary>
        /// The request object goes into the array unchanged; this method only forwards it to the
        /// request function.
        /// </summary>
        public Task<global::FollowTvShowApp.Model.TraktToken.TokenDeviceResult> RequestTokenDevice(FollowTvShowApp.Model.TraktToken.TokenDeviceRequest body)
        {
            var arguments = new object[] { body };
            var func = requestBuilder.BuildRestResultFuncForMethod("RequestTokenDevice", new Type[] { typeof(global::FollowTvShowApp.Model.TraktToken.TokenDeviceRequest) });
            return (Task<global::FollowTvShowApp.Model.TraktToken.TokenDeviceResult>)func(Client, arguments);
        }

        public Task<global::FollowTvShowApp.Model.TraktToken.TokenAccessResult> RequestTokenAccess(FollowTvShowApp.Model.TraktToken.TokenAccessRequest body)
        {
            var arguments = new object[] { body };
            var func = requestBuilder.BuildRestResultFuncForMethod("RequestTokenAccess", new Type[] { typeof(global::FollowTvShowApp.Model.TraktToken.TokenAccessRequest) });
            return (Task<global::FollowTvShowApp.Model.TraktToken.TokenAccessResult>)func(Client, arguments);
        }

        /// <summary>
        /// bearerToken is an ordinary string argument here. How it enters the request is decided by
        /// the function looked up for GetWatched, not by this method.
        /// </summary>
        public Task<global::System.Collections.Generic.List<FollowTvShowApp.Model.TraktSync.GetWatched.Watched>> GetWatched(string bearerToken)
        {
            var arguments = new object[] { bearerToken };
            var func = requestBuilder.BuildRestResultFuncForMethod("GetWatched", new Type[] { typeof(string) });
            return (Task<global::System.Collections.Generic.List<FollowTvShowApp.Model.TraktSync.GetWatched.Watched>>)func(Client, arguments);
        }

        /// <summary>
        /// Two arguments, token first and body second, are placed in the same order as the Type[]
        /// entries, so each value lines up with its parameter type.
        /// </summary>
        public Task<global::FollowTvShowApp.Model.TraktSync.History.HistoryAdd> AddToWatchedHistory(string bearerToken, FollowTvShowApp.Model.TraktSync.History.AddToWatchedHistory body)
        {
            var arguments = new object[] { bearerToken, body };
            var func = requestBuilder.BuildRestResultFuncForMethod("AddToWatchedHistory", new Type[] { typeof(string), typeof(global::FollowTvShowApp.Model.TraktSync.History.AddToWatchedHistory) });
            return (Task<global::FollowTvShowApp.Model.TraktSync.History.HistoryAdd>)func(Client, arguments);
        }

        /// <summary>
        /// Takes the same AddToWatchedHistory body type as AddToWatchedHistory but selects a
        /// different request function by name and casts the result to HistoryRemove.
        /// </summary>
        public Task<global::FollowTvShowApp.Model.TraktSync.History.HistoryRemove> RemoveFromHistory(string bearerToken, FollowTvShowApp.Model.TraktSync.History.AddToWatchedHistory body)
        {
            var arguments = new object[] { bearerToken, body };
            var func = requestBuilder.BuildRestResultFuncForMethod("RemoveFromHistory", new Type[] { typeof(string), typeof(global::FollowTvShowApp.Model.TraktSync.History.AddToWatchedHistory) });
            return (Task<global::FollowTvShowApp.Model.TraktSync.History.HistoryRemove>)func(Client, arguments);
        }

        /// <summary>
        /// When a class has both a public method and an explicit implementation, calls made through
        /// an IMyAPI reference bind to the explicit one. Those calls land here rather than on the
        /// public GetTrends above, so any change must be made to both copies.
        /// </summary>
        Task<global::System.Collections.Generic.List<FollowTvShowApp.Model.Trending.Trending>> global::FollowTvShowApp.Interface.IMyAPI.GetTrends()
        {
            var arguments = new object[] {  };
            var func = requestBuilder.BuildRestResultFuncForMethod("GetTrends", new Type[] {  });
            return (Task<global::System.Collections.Generic.List<FollowTvShowApp.Model.Trending.Trending>>)func(Client, arguments);
        }

        Task<global::System.Collections.Generic.List<FollowTvShowApp.Model.Search.Search>> global::FollowTvShowApp.Interface.IMyAPI.GetShow(string query)
        {
            var arguments = new object[] { query };
            var func = requestBuilder.BuildRestResultFuncForMethod("GetShow", new Type[] { typeof(string) });
            return (Task<global::System.Collections.Generic.List<FollowTvShowApp.Model.Search.Search>>)func(Client, arguments);
        }

        Task<global::FollowTvShowApp.Model.Summary.SummaryShow> global::FollowTvShowApp.Interface.IMyAPI.GetSummary(int traktId)
        {
            var arguments = new object[] { traktId };
            var func = requestBuilder.BuildRestResultFuncForMethod("GetSummary", new Type[] { typeof(int) });
            return (Task<global::FollowTvShowApp.Model.Summary.SummaryShow>)func(Client, arguments);
        }

        Task<global::System.Collections.Generic.List<FollowTvShowApp.Model.Seasons.SeasonSummary>> global::FollowTvShowApp.Interface.IMyAPI.GetSeasonSummaries(int traktId)
        {
            var arguments = new object[] { traktId };
            var func = requestBuilder.BuildRestResultFuncForMethod("GetSeasonSummaries", new Type[] { typeof(int) });
            return (Task<global::System.Collections.Generic.List<FollowTvShowApp.Model.Seasons.SeasonSummary>>)func(Client, arguments);
        }

        /// <summary>
        /// Mirrors the public GetEpisodes. Both copies must keep the same name and Type[], or the
        /// two entry points would look up different request functions.
        /// </summary>
        Task<global::System.Collections.Generic.List<FollowTvShowApp.Model.Episodes.EpisodesShow>> global::FollowTvShowApp.Interface.IMyAPI.GetEpisodes(int traktId, int seasonNum)
        {
            var arguments = new object[] { traktId, seasonNum };
            var func = requestBuilder.BuildRestResultFuncForMethod("GetEpisodes", new Type[] { typeof(int), typeof(int) });
            return (Task<global::System.Collections.Generic.List<FollowTvShowApp.Model.Episodes.EpisodesShow>>)func(Client, arguments);
        }

        Task<global::FollowTvShowApp.Model.FanartTv.FanartTv> global::FollowTvShowApp.Interface.IMyAPI.GetFanarts(int tvDbId)
        {
            var arguments = new object[] { tvDbId };
            var func = requestBuilder.BuildRestResultFuncForMethod("GetFanarts", new Type[] { typeof(int) });
            return (Task<global::FollowTvShowApp.Model.FanartTv.FanartTv>)func(Client, arguments);
        }

        Task<global::FollowTvShowApp.Model.TraktToken.TokenDeviceResult> global::FollowTvShowApp.Interface.IMyAPI.RequestTokenDevice(FollowTvShowApp.Model.TraktToken.TokenDeviceRequest body)
        {
            var arguments = new object[] { body };
            var func = requestBuilder.BuildRestResultFuncForMethod("RequestTokenDevice", new Type[] { typeof(global::FollowTvShowApp.Model.TraktToken.TokenDeviceRequest) });
            return (Task<global::FollowTvShowApp.Model.TraktToken.TokenDeviceResult>)func(Client, arguments);
        }

        Task<global::FollowTvShowApp.Model.TraktToken.TokenAccessResult> global::FollowTvShowApp.Interface.IMyAPI.RequestTokenAccess(FollowTvShowApp.Model.TraktToken.TokenAccessRequest body)
        {
            var arguments = new object[] { body };
            var func = requestBuilder.BuildRestResultFuncForMethod("RequestTokenAccess", new Type[] { typeof(global::FollowTvShowApp.Model.TraktToken.TokenAccessRequest) });
            return (Task<global::FollowTvShowApp.Model.TraktToken.TokenAccessResult>)func(Client, arguments);
        }

        Task<global::System.Collections.Generic.List<FollowTvShowApp.Model.TraktSync.GetWatched.Watched>> global::FollowTvShowApp.Interface.IMyAPI.GetWatched(string bearerToken)
        {
            var arguments = new object[] { bearerToken };
            var func = requestBuilder.BuildRestResultFuncForMethod("GetWatched", new Type[] { typeof(string) });
            return (Task<global::System.Collections.Generic.List<FollowTvShowApp.Model.TraktSync.GetWatched.Watched>>)func(Client, arguments);
        }

        Task<global::FollowTvShowApp.Model.TraktSync.History.HistoryAdd> global::FollowTvShowApp.Interface.IMyAPI.AddToWatchedHistory(string bearerToken, FollowTvShowApp.Model.TraktSync.History.AddToWatchedHistory body)
        {
            var arguments = new object[] { bearerToken, body };
            var func = requestBuilder.BuildRestResultFuncForMethod("AddToWatchedHistory", new Type[] { typeof(string), typeof(global::FollowTvShowApp.Model.TraktSync.History.AddToWatchedHistory) });
            return (Task<global::FollowTvShowApp.Model.TraktSync.History.HistoryAdd>)func(Client, arguments);
        }

        Task<global::FollowTvShowApp.Model.TraktSync.History.HistoryRemove> global::FollowTvShowApp.Interface.IMyAPI.RemoveFromHistory(string bearerToken, FollowTvShowApp.Model.TraktSync.History.AddToWatchedHistory body)
        {
            var arguments = new object[] { bearerToken, body };
            var func = requestBuilder.BuildRestResultFuncForMethod("RemoveFromHistory", new Type[] { typeof(string), typeof(global::FollowTvShowApp.Model.TraktSync.History.AddToWatchedHistory) });
            return (Task<global::FollowTvShowApp.Model.TraktSync.History.HistoryRemove>)func(Client, arguments);
        }
    }

}
}
namespace FollowTvShowAppRefitInternalGenerated
{
    using global::System;

    /// <summary>
    /// Attribute named for the Android linker, which keeps the types and members carrying it when
    /// unreferenced code is trimmed. AllowMultiple=false allows one per target.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute]
    [global::System.AttributeUsage(global::System.AttributeTargets.Class | global::System.AttributeTargets.Interface | global::System.AttributeTargets.Constructor | global::System.AttributeTargets.Method | global::System.AttributeTargets.Property | global::System.AttributeTargets.Field | global::System.AttributeTargets.Event | global::System.AttributeTargets.Delegate | global::System.AttributeTargets.Enum | global::System.AttributeTargets.Struct, AllowMultiple = false)]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    sealed class PreserveAttribute : System.Attribute
    {
        /// <summary>
        /// When true, asks the linker to keep every member of the marked type, not only the type
        /// itself.
        /// </summary>
        public bool AllMembers;

        /// <summary>
        /// When true, the marked item is kept only if the type that contains it is kept anyway.
        /// </summary>
        public bool Conditional;
    }
}
#pragma warning restore
