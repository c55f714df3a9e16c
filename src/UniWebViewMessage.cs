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
        string[] sep = new string[]{ "://" };

        string[]tmps = rawMessage.Split(sep, StringSplitOptions.None);

        if (tmps.Length >= 2) {
            // The place to parse rawMessage to scheme/path/query string
            scheme = tmps[0];  
            var otherPart = string.Empty;
            // Later parts are joined with the "://" separators dropped.
            for (int i = 1; i < tmps.Length; i++) {
                otherPart += tmps[i];
            }
            
            string[] args1 = otherPart.Split (new char[] { '?' });
            // Only text before the first '?' is the path, with trailing slashes removed.
            path = args1 [0].TrimEnd (new char[] { '/' });
            
            args = new Dictionary<string, string>();
            if (args1.Length > 1) {
                // Only the segment after the first '?' is read; anything after a second '?' is
                // ignored.
                var args2 = args1 [1].Split (new char[] { '&' });
                foreach (var arg in args2) {
                    var args3 = arg.Split ( new char[] { '=' });
                    // Pairs with no '=' are skipped, a repeated key keeps its last value, and text
                    // after a second '=' is dropped. Only values are unescaped.
                    if (args3.Length > 1) {
                        args[args3[0]] = WWW.UnEscapeURL(args3[1]);
                    }
                }
            }
        } else {
            Debug.LogError ("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
        }
    }
}
