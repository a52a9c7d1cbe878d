/*
 * Base types for commands that change local game state immediately and then report to the backend.
 * The untyped base declares the group, Execute, Undo and Communicate, plus two public delegates
 * for the outcome. The generic subclass implements Communicate by calling the subclass's
 * MakeBackendCall and routing the reply. A success goes to HandleRetrievedObject, then
 * OnCommitted, then the custom callback; a failure goes to OnBackendError and the custom callback,
 * with retries for WWW errors.
 */
using System;

public abstract class Command {

    public OnCommitted OnCommitted;
    public OnBackendError OnBackendError;

    public abstract CommandGroup CommandGroup { get; }

    public abstract void Execute();
    public abstract void Undo();
    public abstract void Communicate(int tries = 0);

}

public abstract class Command<T> : Command {
    /// <summary>
    /// Retry limit for WWW_ERROR_CODE replies. Because tries starts at 0 and is checked before it
    /// is incremented, a request can be sent up to four times: the first attempt plus three
    /// retries.
    /// </summary>
    private static readonly int MAX_TRIES = 3;

    /// <summary>
    /// Optional extra listener, called after OnCommitted on success and after OnBackendError on
    /// final failure; subclasses set it, for example from a constructor argument.
    /// </summary>
    protected Action<BackendResponse, T> mCustomCallback;

    public abstract void MakeBackendCall(Action<BackendResponse, T> callback);

    /// <summary>
    /// Hook for merging the server's object into local state. It runs before OnCommitted, so
    /// listeners see the reconciled values. The default does nothing.
    /// </summary>
    public virtual void HandleRetrievedObject(T retrievedObject) {

    }

    /// <summary>
    /// Each attempt issues a fresh MakeBackendCall, and the reply lambda captures tries, so the
    /// recursive call carries the incremented count. Undo is not called from here on any outcome.
    /// </summary>
    public override void Communicate(int tries = 0) {
        MakeBackendCall((BackendResponse response, T retrievedObject) => {
            if (response.Status == ResponseStatus.OK) {
                HandleRetrievedObject(retrievedObject);
                if (OnCommitted != null) {
                    OnCommitted(this, response);
                }
                if (mCustomCallback != null) {
                    mCustomCallback(response, retrievedObject);
                }

            } else if (response.Code == Backend.WWW_ERROR_CODE) {
                // The source of this error is WWW or server overload. Retrying might work.
                if (tries < MAX_TRIES) {
                    tries++;
                    Communicate(tries);
                } else {
                    if (OnBackendError != null) {
                        OnBackendError(this, response);
                    }
                    if (mCustomCallback != null) {
                        mCustomCallback(response, retrievedObject);
                    }
                }
            } else {
                // Client or server are doing something wrong. Retrying won't help.
                if (OnBackendError != null) {
                    OnBackendError(this, response);
                }
                if (mCustomCallback != null) {
                    mCustomCallback(response, retrievedObject);
                }
            }
        });
    }
}
