// Stands in for the game-server client SDK's Net: sends one action to the server as an HTTP GET
// and calls back with its answer on the main thread, at the next frame as a network reply would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using UnityEngine;

public class Net : MonoBehaviour
{
    public enum eNetError
    {
        eNoError,
        eNetError,
        eTimeOut,
    }

    private static Net m_Instance;
    private static readonly HttpClient m_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };

    public eNetError curNetError = eNetError.eNoError;

    private readonly Queue<Action> m_Replies = new Queue<Action>();

    public static Net Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new GameObject("Net").AddComponent<Net>();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// GET url?ActionId=N&amp;fields. On success the callback gets the answer's fields at the next
    /// frame; on failure curNetError is set and there is no callback.
    /// </summary>
    public void Send(int actionId, Action<ActionResult> callback, ActionParam param, bool showLoading)
    {
        StringBuilder url = new StringBuilder(NetWriter.Url).Append("?ActionId=").Append(actionId);
        if (param != null)
        {
            foreach (KeyValuePair<string, string> field in param.m_Fields)
            {
                url.Append('&').Append(Uri.EscapeDataString(field.Key)).Append('=').Append(Uri.EscapeDataString(field.Value ?? string.Empty));
            }
        }

        ActionResult result = new ActionResult();
        try
        {
            using (HttpResponseMessage response = m_Http.Send(new HttpRequestMessage(HttpMethod.Get, url.ToString())))
            {
                response.EnsureSuccessStatusCode();
                using (StreamReader reader = new StreamReader(response.Content.ReadAsStream()))
                {
                    foreach (KeyValuePair<string, string> field in JsonSerializer.Deserialize<Dictionary<string, string>>(reader.ReadToEnd()))
                    {
                        result[field.Key] = field.Value;
                    }
                }
            }
        }
        catch (Exception e)
        {
            curNetError = e is OperationCanceledException ? eNetError.eTimeOut : eNetError.eNetError;
            Debug.Log("Net: action " + actionId + " failed: " + e.Message);
            return;
        }

        if (callback != null)
        {
            m_Replies.Enqueue(() => callback(result));
        }
    }

    /// <summary>
    /// Hands over the answers that arrived before this frame.
    /// </summary>
    void Update()
    {
        for (int count = m_Replies.Count; count > 0; count--)
        {
            m_Replies.Dequeue()();
        }
    }
}
