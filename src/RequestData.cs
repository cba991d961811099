/*
 * Groups the request ids that one sender has outstanding.
 */
using System.Collections.Generic;
using UnityEngine;

public class RequestData
{
	public string fromId;
	public string fromName;
	public int count;
	public List<string> reqIds;
	
	public RequestData(string fromId, string fromName = "", string reqId = "")
	{
		reqIds = new List<string>();
		this.fromId = fromId;
		this.fromName = fromName;
		// The constructor always stores reqId, default included, so a new instance counts one
		// request.
		reqIds.Add(reqId);
	}
	
	public void addReqId(string reqId)
	{
		reqIds.Add(reqId);
	}
	
	public int numReqs()
	{
		return reqIds.Count;
	}
}
