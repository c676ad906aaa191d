/*
 * Forwards to string.Replace, substituting every occurrence of pattern in str.
 */
using UnityEngine;


public static class  StringHelper {

	public static string Replace(string str, string pattern, string replace) {
		return str.Replace(pattern, replace);
	}

}
