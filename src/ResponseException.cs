/*
 * Exception that carries a numeric result code along with its message.
 */
using System;

public class ResponseException : Exception {
	public int code;

	public ResponseException(int code, string msg) : base(msg) {
		this.code = code;
	}
}
