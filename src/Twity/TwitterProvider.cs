namespace Twity
{

    /// <summary>
    /// Delegate used when Twitter (or an external Web page) send a response.
    /// This callback tells you if the call was a success and give you the response given by Twitter.
    /// </summary>
    public delegate void TwitterCallback(bool success, string response);

    /// <summary>
    /// Delegate used when Twitter (or an external Web page) authenticated you
    /// </summary>
    public delegate void TwitterAuthenticationCallback(bool success);

    /// <summary>
    /// Called when Twitter send an event (Streaming API).
    /// </summary>
    public delegate void TwitterStreamCallback(string response, StreamMessageType messageType);

    /// <summary>
    ///  The different types of stream coming from Twitter
    /// </summary>
    public enum StreamType
    {
        PublicFilter, // Track keyword(s) and/or location(s)
        PublicSample, // 1% random sample all public statuses.
        User, // Specific user's feed with those they follow.
        /// <summary>
        /// At 100 calls of 100 users each, one Site stream covers at most 10,000 users.
        /// </summary>
        Site // Specific users' feeds -- Called up to 100 times with 100 users/call.
    }

    /// <summary>
    /// The different types of messages returned from Twitter (Streaming API). Read more here : https://dev.twitter.com/streaming/overview/messages-types
    /// </summary>
    public enum StreamMessageType
    {
        /// <summary>
        /// A Tweet, in JSON format. This includes Tweets with and without Geo-tagging, retweets, quote tweets, and replies
        /// </summary>
        Tweet,

        /// <summary>
        /// A  JSON formatted message identifying a Tweet to be deleted.
        /// </summary>
        StatusDeletionNotice,

        /// <summary>
        /// Used to indicate that geolocated data must be stripped from a range of Tweets.
        /// </summary>
        LocationDeletionNotice,

        /// <summary>
        /// Indicates that a filtered stream has matched more Tweets than its current rate limit allows to be delivered. 
        /// Limit notices contain a total count of the number of undelivered Tweets since the connection was opened.
        /// Note that the counter does not carry over between connections, so a reconnection is likely to trigger additional limit notices until the rules can be updated.
        /// </summary>
        LimitNotice,

        /// <summary>
        /// Values count up from Tweet = 0, so this is 4 and None is 11. Inserting a member shifts
        /// every later value, which breaks any stored or compared number.
        /// </summary>
        WithheldContentNotice,

        /// <summary>
        /// Indicates that the stream has been disconnected under one of a set of administrative actions.
        /// </summary>
        DisconnectMessage,

        /// <summary>
        /// Indicates that the client is falling behind in their processing of the stream, and thus the streaming endpoint is warning them that they are at risk of being disconnected if they do not catch up.
        /// </summary>
        StallWarning,

        /// <summary>
        /// FriendsList and FriendsListStr are separate members, so a switch on StreamMessageType
        /// must handle each one.
        /// </summary>
        FriendsList,
        FriendsListStr,

        /// <summary>
        /// Indicates one of the user's direct message.
        /// </summary>
        DirectMessage,
        /// <summary>
        /// StreamEvent is a recognized message type. Keep it apart from None, which marks a message
        /// that was not understood.
        /// </summary>
        StreamEvent,

        /// <summary>
        /// Signify the signal is not understood
        /// </summary>
        None
    }
}
