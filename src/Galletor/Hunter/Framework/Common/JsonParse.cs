namespace LitJson
{
    /// <summary>
    /// Text to JsonData, for the JSON that arrives inside strings (chat message contents, SDK
    /// messages, notices).
    /// </summary>
    public static class JsonParse
    {
        /// <summary>
        /// Null for null or empty text; text that is not JSON throws JsonException.
        /// </summary>
        public static JsonData decode(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            return JsonMapper.ToObject(json);
        }
    }
}
