/*
 * Base exception whose message and stack trace can be carried across a hashtable round trip.
 * GetSerializedContent writes the current StackTrace and Message under two keys, and
 * FillFromSerializedContent on another instance reads them back into private fields. Those fields
 * then take precedence in the Message and StackTrace getters whenever they are non-empty.
 * ShouldCountAsCatched defaults to true and ShouldSerialize to false, and subclasses may override
 * either.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;

namespace CALNETEC.Common.Exceptions
{
    [Serializable]
    public abstract class EngineException : Exception, IEngineException
    {
        private string _serializedStackTrace;
        private string _serializedMessage;

        protected EngineException(SerializationInfo yInfo, StreamingContext yContext) : base(yInfo, yContext)
        {
            // Nothing special needed here.
        }

        public EngineException(string yMessage, Exception yInnerException) : base(yMessage, yInnerException)
        {
            // Nothing special needed here.
        }


        public EngineException(string yMessage) : base(yMessage)
        {
            // Nothing special needed here.
        }

        public EngineException()
        { 
            // Nothing special needed here.
        }

        public virtual Boolean ShouldCountAsCatched
        {
            get
            {
                return true;
            }
        }

        public override string StackTrace
        {
            get
            {
                // A null or empty field falls back to the base value, so an instance that was
                // never filled reports its own trace.
                if (!StringHelpers.IsNullOrEmpty(_serializedStackTrace))
                {
                    return _serializedStackTrace;
                }
                return base.StackTrace;
            }
        }

        public override string Message
        {
            get
            {
                if (!StringHelpers.IsNullOrEmpty(_serializedMessage))
                {
                    return _serializedMessage;
                }
                return base.Message;
            }
        }

        public virtual Boolean ShouldSerialize
        {
            get
            {
                return false;
            }
        }

        public virtual void GetSerializedContent(Hashtable yInfo)
        {
            // Reads through the overridden getters, so a filled instance passes on the carried
            // values rather than its own.
            yInfo["SerializedStackTrace"] = this.StackTrace;
            yInfo["SerializedMessage"] = this.Message;
        }

        public virtual void FillFromSerializedContent(Hashtable yInfo)
        {
            // The as-cast gives null for a missing key or a non-string value, which makes the
            // getters fall back to the base values.
            _serializedStackTrace = yInfo["SerializedStackTrace"] as string;
            _serializedMessage = yInfo["SerializedMessage"] as string;
        }
    }
}
