using System;
using System.Collections.Generic;
using UnityEngine;

/**
 * The message of a UniWebView message trigger.
 */
public struct UniWebViewMessage  {
	
	/**
	 * The original raw message string of the trigger.
	 */
	public string rawMessage { get; private set; }
	
	/**
	 * The scheme string of the trigger. This is the prefix of uniwebview://scheme?args.
	 */
	public string scheme { get; private set; }

	/**
	 * The path string of the trigger. This is the postfix of uniwebview://scheme?args.
	 */
	public string path { get; private set; }

	/**
	 * The query string of the trigger. This is the postfix of uniwebview://scheme?args.
	 */
	public Dictionary<string, string> args { get; private set; }

    /**
	 * Initialize a new Message struct from raw scheme string.
	 * <param name="rawMessage">Raw string for the message</param>
     */
    public UniWebViewMessage(string rawMessage) {
        // Starts from defaults so any property not set below stays null, as args does when parsing
        // fails.
        this = new UniWebViewMessage();
        this.rawMessage = rawMessage;
        string[] parts = rawMessage.Split(new string[]{ "://" }, StringSplitOptions.None);

        if (parts.Length >= 2) {
            // The place to parse rawMessage to scheme/path/query string
            scheme = parts[0];  
            var otherPart = string.Empty;
            // Later parts are joined with the "://" separators dropped.
            for (int i = 1; i < parts.Length; i++) {
                otherPart += parts[i];
            }
            
            string[] pathAndQuery = otherPart.Split (new char[] { '?' });
            // Only text before the first '?' is the path, with trailing slashes removed.
            path = pathAndQuery [0].TrimEnd (new char[] { '/' });
            
            args = new Dictionary<string, string>();
            if (pathAndQuery.Length > 1) {
                // Only the segment after the first '?' is read; anything after a second '?' is
                // ignored.
                foreach (var arg in pathAndQuery [1].Split (new char[] { '&' })) {
                    var keyValue = arg.Split ( new char[] { '=' });
                    // Pairs with no '=' are skipped, a repeated key keeps its last value, and text
                    // after a second '=' is dropped. Only values are unescaped.
                    if (keyValue.Length > 1) {
                        args[keyValue[0]] = WWW.UnEscapeURL(keyValue[1]);
                    }
                }
            }
        } else {
            Debug.LogError ("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
        }
    }
}
