/*
 * Declares callback signatures for request, result and error events; request and result handlers
 * each take one model bound to the shared base types, and error handlers get the request with its
 * error.
 */
#pragma warning disable 1591

namespace PlayFab.Events
{
    using PlayFab;
    using PlayFab.ClientModels;
    using PlayFab.GroupsModels;
    using PlayFab.Internal;
    using PlayFab.SharedModels;
    using PlayFab.Json;

    public partial class PlayFabEvents
    {
        public delegate void PlayFabRequestEvent<in TRequest>(TRequest request) where TRequest : PlayFabRequestCommon;
        public delegate void PlayFabResultEvent<in TResult>(TResult result) where TResult : PlayFabResultCommon;
        public delegate void PlayFabErrorEvent(PlayFabRequestCommon request, PlayFabError error);
    }
}
