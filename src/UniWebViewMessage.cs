using System;
using System.Collections.Generic;
using UnityEngine;

public struct UniWebViewMessage
{
    public string rawMessage { get; private set; }
    public string scheme { get; private set; }
    public string path { get; private set; }
    public Dictionary<string, string> args { get; private set; }

    public UniWebViewMessage(string rawMessage) : this()
    {
        this.rawMessage = rawMessage;
        // At most two parts, so everything after the first :// stays together.
        string[] schemeParts = rawMessage.Split(new string[] { "://" }, 2, StringSplitOptions.None);
        if (schemeParts.Length >= 2)
        {
            scheme = schemeParts[0];
            string pathAndQuery = string.Empty;
            for (int i = 1; i < schemeParts.Length; i++)
            {
                pathAndQuery += schemeParts[i];
            }
            string[] pathParts = pathAndQuery.Split('?');
            // Only the text between the first and second ? is read as the query; the path loses
            // trailing slashes.
            path = pathParts[0].TrimEnd('/');
            args = new Dictionary<string, string>();
            if (pathParts.Length > 1)
            {
                foreach (string pair in pathParts[1].Split('&'))
                {
                    string[] keyValue = pair.Split(new char[] { '=' }, 2);
                    if (keyValue.Length > 1)
                    {
                        args[keyValue[0]] = WWW.UnEscapeURL(keyValue[1]);
                    }
                }
            }
        }
        else
        {
            // Scheme, path and args stay null here.
            Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
        }
    }
}
