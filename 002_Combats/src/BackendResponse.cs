/*
 * Immutable result of one backend call as built by Backend: HTTP status, OK/KO status, numeric
 * code, error text, content string and server timestamp. All are set once in the constructor and
 * exposed read-only. On success Text and Content are empty, and Timestamp is DateTime.MinValue
 * when the server sent none.
 */
using System.Net;
using System;

public class BackendResponse {
    public static readonly int USERNAME_EXISTS_ERROR = 4;

    public HttpStatusCode HttpStatusCode { 
        get {
            return mHttpStatusCode;
        }
    }
    public ResponseStatus Status {
        get {
            return mStatus;
        }
    }
    public int Code {
        get {
            return mCode;
        }
    }
    public string Text { 
        get {
            return mText;
        }
    }
    public string Content {
        get {
            return mContent;
        }
    }
    public DateTime Timestamp {
        get {
            return mTimestamp;
        }
    }

    private HttpStatusCode mHttpStatusCode;
    private ResponseStatus mStatus;
    private int mCode;
    private string mText;
    private string mContent;
    private DateTime mTimestamp;

    public BackendResponse(HttpStatusCode httpStatusCode, ResponseStatus status, int code, string text, string content, DateTime timestamp) {
        mHttpStatusCode = httpStatusCode;
        mStatus = status;
        mCode = code;
        mText = text;
        mContent = content;
        mTimestamp = timestamp;
    }
}
