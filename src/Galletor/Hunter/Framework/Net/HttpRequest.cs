using System;
using UnityEngine;

namespace Galletor.Hunter.Framework.Net
{
    /// <summary>
    /// One request to the game server, as HTTP.Request sends it.
    /// </summary>
    public class HttpRequest
    {
        public HttpRequest(string url)
        {
            Url = url;
            FilterError = true;
            FilterErrorTipsShow = true;
            CanEmpty = true;
        }

        public string Url { get; private set; }

        /// <summary>
        /// The form fields posted with the act; null sends none.
        /// </summary>
        public WWWForm Form { get; set; }

        public Action<GameResponse> Callback { get; set; }

        /// <summary>
        /// A request in the background shows no loading view while it is out.
        /// </summary>
        public bool IsInBackground { get; set; }

        /// <summary>
        /// An error answer is kept from the callback.
        /// </summary>
        public bool FilterError { get; set; }

        /// <summary>
        /// An error answer's msg is shown to the player.
        /// </summary>
        public bool FilterErrorTipsShow { get; set; }

        /// <summary>
        /// When false, an answer without data is kept from the callback too: it has nothing for it.
        /// </summary>
        public bool CanEmpty { get; set; }
    }
}
