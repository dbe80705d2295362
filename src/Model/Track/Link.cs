/*
 * Holds an href, text and type triple as strings that default to empty, with a copy constructor
 * for duplicating a link.
 */
using System;
using System.Xml.Serialization;

namespace MyTrax.Model.Track
{
    // Summary description for Link
    public class Link
    {
        protected string mHref = string.Empty;
        protected string mText = string.Empty;
        protected string mType = string.Empty;

        public String Href
        {
            get { return mHref; }
            set { mHref = value; }
        }

        public String Text
        {
            get { return mText; }
            set { mText = value; }
        }

        public String Type
        {
            get { return mType; }
            set { mType = value; }
        }

        public Link()
        {
        }

        /// <summary>
        /// A null source leaves all three fields empty instead of throwing. Strings are immutable,
        /// so the copy shares no state that can change.
        /// </summary>
        public Link(Link other)
        {
            if (other == null)
            {
                return;
            }

            mHref = other.mHref;
            mText = other.mText;
            mType = other.mType;
        }
    }
}
