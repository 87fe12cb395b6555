// Stand-in for UniWebView's UniWebViewMessage: a message from the page ("scheme://path?key=value"), as
// its raw text, path and arguments.
using System.Collections.Generic;

public struct UniWebViewMessage
{
    public string rawMessage;
    public string scheme;
    public string path;
    public Dictionary<string, string> args;
}
