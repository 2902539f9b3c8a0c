/*
 * Carries a client's answer to a server input request: the turn, the kind of answer and a list of
 * target ids. One constructor builds it from the request being answered and picks the response
 * type from that request's action. Another constructor rebuilds it from received bytes, and
 * getByteArray writes it out. The reader and the writer must keep the same field order: base
 * header, action, performer, turn, response type, target count, then one byte per target.
 */
using System.Collections.Generic;
using System;

public class RPC_DS_Action_InputResponse : RPC_DS_Action
{
	public byte mTurn;

	public CLIENT_RESPONSE_TYPE responseType;
	public List<int> targets = new List<int>();

	public RPC_DS_Action_InputResponse() :
		base(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_INPUTRESPONSE, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_INPUTRESPONSE)
	{
	}

	public RPC_DS_Action_InputResponse(byte[] stream) :
		base(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_INPUTRESPONSE, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_INPUTRESPONSE)
	{
		RPC_Builder builder = new RPC_Builder (stream, stream.Length, RPC_BUILDER_STATE.READ);
		this.ReadFrom (builder);

		// The action read here replaces the one set by the base constructor with the value sent in
		// the stream.
		this.action = (RPC_DATA_DS_ACTION)builder.Read_UINT1 ();

		this.IDPerformer = builder.Read_UINT4 ();

		this.mTurn = builder.Read_UINT1 ();

		this.responseType = (CLIENT_RESPONSE_TYPE)builder.Read_UINT1 ();

		// The count is a single byte, so at most 255 targets can be read.
		byte iNb = builder.Read_UINT1 ();
		for (int i = 0; i < iNb; i++) {
			this.targets.Add ((int)builder.Read_UINT1 ());
		}

	}

	public RPC_DS_Action_InputResponse(uint idPerformer, RPC_DS_Action serverRequest, List<int> guidsToActivate) :
		base(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_INPUTRESPONSE, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_INPUTRESPONSE)
	{
		mTurn = SingletonMonobehaviour<TurnManager>.Instance.turnStartRPC.mTurn;

		// A SELECTGUIDS request gives SELECT. An ACTIVATEGUID request also needs exactly one id.
		// Any other action throws.
		switch (serverRequest.action) {
		case RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_INPUTREQUEST_ACTIVATEGUID:
			if (guidsToActivate.Count != 1) {
				throw new NullReferenceException ("RPC_DS_Action_InputResponse: guidsToActivate.Count != 1 at " + serverRequest.action);
			}
			responseType = CLIENT_RESPONSE_TYPE.ACTIVATE;
			break;

		case RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_INPUTREQUEST_SELECTGUIDS:
			responseType = CLIENT_RESPONSE_TYPE.SELECT;
			break;

		case RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_INPUTREQUEST_SELECTGUIDSPARTIAL:
			responseType = CLIENT_RESPONSE_TYPE.SELECT_PARTIAL;
			break;

		default:
			throw new NullReferenceException ("RPC_DS_Action_InputResponse: Wrong RPC_DATA_DS_ACTION on ctor: " + serverRequest.action);
		}

		IDPerformer = idPerformer;
		// The caller's list is kept by reference, so later changes the caller makes to it appear
		// in this message.
		targets = guidsToActivate;

	}

	public override string getDataForDebugging ()
	{
		string str = "RPC_DS_Action_InputResponse: ";
		str += base.getDataForDebugging ();

		str += "responseType=" + responseType + " targets: " + targets.Count + ")"; 
		for (int i=0; i < targets.Count; i++) {
			str += " " + targets[i];
		}
		str += "\n";

		return str;
	}

	public override byte[] getByteArray ()
	{
		RPC_Builder builder = new RPC_Builder ();

		this.AddTo (builder);

		builder.Write_UINT1 ((byte)action);
		builder.Write_UINT4 (IDPerformer);

		builder.Write_UINT1 (mTurn);
		builder.Write_UINT1 ((byte)responseType);
		// The count and each target are cast to a byte, so an id of 300 is written as 44 and reads
		// back as 44.
		builder.Write_UINT1 ((byte)targets.Count);

		for (int i = 0; i < this.targets.Count; i++) {
			builder.Write_UINT1 ((byte)targets[i]);
		}

		// Runs only after every field is written.
		builder.FillSizePlaceholder ();
		return builder.GetStream ();
	}
}
