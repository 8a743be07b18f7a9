/*
 * Holds the settings for a Facebook invitation. The values are set once through the constructor
 * and only read through getters afterwards.
 */
using System.Collections.Generic;

namespace UnityLibrary.Social.Facebook
{
    public class FacebookInvitationData
    {
        /// <summary>
        /// The default constructor leaves to, filters, excludeIds and maxRecipients null, and
        /// message, data and title empty.
        /// </summary>
        private string[] to;

        private List<object> filters;

        private string[] excludeIds;

        private int? maxRecipients;

        private string message = string.Empty;

        private string data = string.Empty;

        private string title = string.Empty;

        public FacebookInvitationData()
        {
        }

        /// <summary>
        /// Arguments are stored as given, so a null argument replaces the empty default, and arrays
        /// and the list are kept by reference. Later changes made by the caller to those arrays or
        /// that list show through the getters.
        /// </summary>
        public FacebookInvitationData(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title)
        {
            this.message = message;
            this.to = to;
            this.filters = filters;
            this.excludeIds = excludeIds;
            this.maxRecipients = maxRecipients;
            this.data = data;
            this.title = title;
        }

        public string Message
        {
            get
            {
                return message;
            }
        }

        public string[] To
        {
            get
            {
                return to;
            }
        }

        public List<object> Filters
        {
            get
            {
                return filters;
            }
        }

        public string[] ExcludeIds
        {
            get
            {
                return excludeIds;
            }
        }

        /// <summary>
        /// Null here means no recipient limit was supplied.
        /// </summary>
        public int? MaxRecipients
        {
            get
            {
                return maxRecipients;
            }
        }

        public string Data
        {
            get
            {
                return data;
            }
        }

        public string Title
        {
            get
            {
                return title;
            }
        }
    }
}
