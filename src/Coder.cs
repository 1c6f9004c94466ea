/*
 * Encoder turns text into Base64 of its UTF-8 bytes; Decoder reverses that and throws on input
 * that is not Base64.
 */
using System;
using System.Text;

public static class Coder {

	public static string Encoder(string str) {
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(str));
	}

	public static string Decoder(string str) {
		return Encoding.UTF8.GetString(Convert.FromBase64String(str));
	}
}
