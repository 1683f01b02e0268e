using System;

namespace CALNETEC.Mime
{
    /// <summary>
    /// Die Mediengattung eines Mimetyps
    /// </summary>
    [Serializable]
    public enum MimeMediaKnownType
    {
        /// <summary>
        /// Default value, used when a media type maps to no known kind.
        /// </summary>
        Unknown,
        Text,
        Audio,
        Video,
        Image,
        Application
    }
}
