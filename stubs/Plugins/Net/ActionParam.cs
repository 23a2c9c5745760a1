// Stands in for the game-server client SDK's ActionParam: the named string fields of one request.
using System.Collections.Generic;

public class ActionParam
{
    internal readonly Dictionary<string, string> m_Fields = new Dictionary<string, string>();

    /// <summary>
    /// An absent key reads as null.
    /// </summary>
    public string this[string key]
    {
        get
        {
            string value;
            return m_Fields.TryGetValue(key, out value) ? value : null;
        }
        set { m_Fields[key] = value; }
    }
}
