// Part of a stand-in for JsonExSerializer (no package registry serves it), written from its callers in this tree.
using System;
using System.IO;
using Newtonsoft.Json;

namespace JsonExSerializer.Framework
{
    /// <summary>
    /// Fluent JSON writer, handing on to Newtonsoft.Json's <see cref="JsonTextWriter"/>. Comments
    /// are written exactly as given, so the caller supplies the "//" and line breaks.
    /// </summary>
    public class JsonWriter : IDisposable
    {
        private readonly JsonTextWriter writer;

        /// <summary>
        /// Writes to textWriter, which stays open when this writer is disposed; indent selects
        /// indented output.
        /// </summary>
        public JsonWriter(TextWriter textWriter, bool indent)
        {
            writer = new JsonTextWriter(textWriter)
            {
                Formatting = indent ? Formatting.Indented : Formatting.None,
                CloseOutput = false
            };
        }

        public JsonWriter WriteComment(string comment)
        {
            writer.WriteRaw(comment);
            return this;
        }

        public JsonWriter WriteObjectStart()
        {
            writer.WriteStartObject();
            return this;
        }

        public JsonWriter WriteObjectEnd()
        {
            writer.WriteEndObject();
            return this;
        }

        public JsonWriter WriteArrayStart()
        {
            writer.WriteStartArray();
            return this;
        }

        public JsonWriter WriteArrayEnd()
        {
            writer.WriteEndArray();
            return this;
        }

        public JsonWriter WriteKey(string key)
        {
            writer.WritePropertyName(key);
            return this;
        }

        /// <summary>
        /// Writes a string value in quotes, escaped.
        /// </summary>
        public JsonWriter WriteQuotedValue(string value)
        {
            writer.WriteValue(value);
            return this;
        }

        public JsonWriter WriteValue(int value)
        {
            writer.WriteValue(value);
            return this;
        }

        public JsonWriter WriteValue(double value)
        {
            writer.WriteValue(value);
            return this;
        }

        /// <summary>
        /// Flushes what was written; the text writer stays open.
        /// </summary>
        public void Dispose()
        {
            writer.Flush();
            ((IDisposable)writer).Dispose();
        }
    }
}
