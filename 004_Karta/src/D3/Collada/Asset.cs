/*
 * Holds document metadata. The creation and modification times are fixed by the constructor, while
 * the subject, title, up-axis and contributor list can be filled in afterwards.
 */
using System;
using System.Collections.Generic;

namespace Karta.D3.Collada
{
    public class Asset
    {
        /// <summary>
        /// Created empty, so Contributors is never null; entries are added through the returned
        /// IList.
        /// </summary>
        private List<AssetContributor> contributors = new List<AssetContributor>();
        private DateTime created;
        private DateTime modified;
        private string subject;
        private string title;
        /// <summary>
        /// Stored as given; no check limits it to particular axis names.
        /// </summary>
        private string upAxis;

        public Asset(DateTime created, DateTime modified)
        {
            this.created = created;
            this.modified = modified;
        }

        public IList<AssetContributor> Contributors
        {
            get { return contributors; }
        }

        public DateTime Created
        {
            get { return created; }
        }

        public DateTime Modified
        {
            get { return modified; }
        }

        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public string UpAxis
        {
            get { return upAxis; }
            set { upAxis = value; }
        }
    }
}
