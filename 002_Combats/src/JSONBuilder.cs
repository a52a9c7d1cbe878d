/*
 * Base of the village's requests: a Combats.JSONBuilder that also turns the "content" of the
 * server's answer into the request's result.
 */
using SimpleJSON;

public abstract class JSONBuilder<T> : Combats.JSONBuilder
{
	public abstract T HandleContent(JSONNode content);
}
