using UnityEngine;
using System;



[System.Serializable]
public class NetworkPlayerDesc :  IComparable{ //--needed for .Sort()

public string _netID;	// unique network ID of player

	public string _userName;
						

	public int _carType;	//character , "random" type 
	public int _carSkin;		//skin selection state

	public bool _isReady;

	public string _guid;

	public MMRGameCenterFacilitator _refMMRGameCenterFacilitator;
	
public NetworkPlayerDesc( string id, string name, string guid ){	
	
	this._refMMRGameCenterFacilitator = (MMRGameCenterFacilitator) (GameObject.Find("MMRGameCenterFacilitator").GetComponent(typeof(MMRGameCenterFacilitator)));
	
	this._netID = id;
	this._userName = name;
	
	this._carType = 0;
	this._carSkin = 0;
	
	this._isReady = false;

	this._guid = guid;
}


public virtual bool IsLocal(){		

	// What counts as the local ID depends on connection mode and, for MMRGameCenter, on the LAN or
	// WAN phase.
	if (NetService.connectionMode != NetService.ConnectionMode.MasterServer){
		if (NetService.connectionMode == NetService.ConnectionMode.MMRGameCenter && _refMMRGameCenterFacilitator.ConnectionPhase == MMRGameCenterFacilitator.connectionPhases.Lan)
			return this._netID == Network.player.ipAddress;
		else
			return this._netID == _refMMRGameCenterFacilitator.WanNetID;
	}
	
	return this._netID == NetService.netID;  // For MasterServer connettion mode
	
	
}


//compare network id 
public virtual int CompareTo( object other  ){
    
    if(other is  NetworkPlayerDesc){
		NetworkPlayerDesc otherNetworkPlayerDesc = (NetworkPlayerDesc)other;
		string serverNetID = NetService.serverNetID;
		if(this._netID==serverNetID){
			return -1;
		}
		if(otherNetworkPlayerDesc._netID==serverNetID){
			return 1;
		}
		// For example, "b" sorts before "a". Objects that are not NetworkPlayerDesc compare as
		// equal.
		return otherNetworkPlayerDesc._netID.CompareTo(this._netID); //sort descending order.
    }
     else {
       return 0;
    }
    
}



/// <summary>
/// The field order must match UnpackItself. A ';' inside any field changes the field count, and the
/// receiver then rejects the whole packet.
/// </summary>
public virtual string PackItself(){
	
	string data="";
	
	data = this._netID;
	
	data += ";"+_userName;
	
	data += ";"+this._carType;
	data += ";"+this._carSkin;
	
	// bool's ToString gives "True" or "False", which bool.Parse accepts.
	data += ";"+this._isReady;
	
	data += ";"+this._guid;
	
	return data;
	
}
//	UnpackItself
//	Take a compacted NetworkPlayerDesc that was sent to us, and assign our values with it as a basis.

public virtual void UnpackItself( string data  ){
	string[] fields = data.Split(';');
	// On a wrong field count, the instance keeps its previous values.
	if(fields.Length==6){
		this._netID = fields[0];
		this._userName = fields[1];
		this._carType = int.Parse(fields[2]);
		this._carSkin = int.Parse(fields[3]);
		this._isReady = bool.Parse(fields[4]);
        this._guid = fields[5];
	}
	else{
		Debug.Log("ERROR: Network player serialised info has wrong format");

	}
}

//	CopyFrom
//	Since we are not passing this instance by reference across RPC, we need to make it known
// 	how to make a copy of another instance.
public virtual void  CopyFrom ( NetworkPlayerDesc playerDesc   ){
	
	_netID = playerDesc._netID;
	_userName = playerDesc._userName;
	
	_carType = playerDesc._carType;
	_carSkin = playerDesc._carSkin;
	
	_isReady = playerDesc._isReady;

	_guid = playerDesc._guid;
	
}



	public virtual void HandleCarTypeAndCarSkinSpecialCombinations(){
	}

	public virtual void IterateCarType(){
		// multiplayer car list viewer currently shows one car less than the in game car menu, so the number of visible cars is hardcoded here (for MP only). 
		
		this._carType++;
		// Wraps back to 0, keeping _carType within 0 to kMaxNumTypeCars-1.
		if(this._carType> (MultiplayerGUI.kMaxNumTypeCars -1)) 	this._carType=0;
		
		HandleCarTypeAndCarSkinSpecialCombinations();

	} 

	public virtual void IterateCarSkin(){

		this._carSkin++;
		// Wraps back to 0, keeping _carSkin within 0 to kMaxNumCarSkins-1.
		if(this._carSkin> (MultiplayerGUI.kMaxNumCarSkins -1)) 	this._carSkin=0;
		

		HandleCarTypeAndCarSkinSpecialCombinations();
	}
	
}
