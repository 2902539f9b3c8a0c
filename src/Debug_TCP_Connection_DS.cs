/*
 * Extends the DEV duel connection by relaying every RPC raised by TCP_Client.EventRPCReceived to
 * its own EventRPCReceived, but only while the component is enabled.
 */
using System;
using UnityEngine;

public class Debug_TCP_Connection_DS : DEV_TCP_Connection_DS
{
	/// <summary>
	/// Starts as an empty delegate, so OnRpcReceived can invoke it without a null check while no
	/// one has subscribed.
	/// </summary>
	public Action<FL_RPCBase> EventRPCReceived = new Action<FL_RPCBase>(delegate(FL_RPCBase rpc)
	{
	});

	private void OnEnable()
	{
		TCP_Client.EventRPCReceived += new Action<FL_RPCBase>(OnRpcReceived);
	}

	private void OnDisable()
	{
		TCP_Client.EventRPCReceived -= new Action<FL_RPCBase>(OnRpcReceived);
	}

	private void OnRpcReceived(FL_RPCBase rpc)
	{
		this.EventRPCReceived(rpc);
	}
}
