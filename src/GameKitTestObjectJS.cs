/*
 * Test receiver for GameKit peer sessions. Start subscribes handlers to the static GameKitManager
 * events and OnDestroy removes the same set. The handlers log each event, and connect, disconnect
 * and picker cancel also show a status line. A connection starts a coroutine that, while
 * connected, sends the world x,y of a dragged touch to peers as touchMovedToLocation on
 * GameKitTestObject every 0.1 s, and a received touchMovedToLocation moves someTransform there.
 * gameKitTestMethod shows the text sent by the GUI manager's time buttons.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Globalization;

[System.Serializable]
public class GameKitTestObjectJS : MonoBehaviour
{
    public GUIText guiTextField;
    public GUIText guiTextFieldTime;

    public Transform someTransform;

    /// <summary>
    /// Handlers are added in Start and removed in OnDestroy.
    /// </summary>
    public virtual void Start()
    {
        // Listen for all the events!
        GameKitManager.peerConnected += onPeerConnected;
        GameKitManager.peerDisconnected += onPeerDisconnect;
        GameKitManager.peerPickerCancelled += onPeerPickerCanceled ;
        GameKitManager.peerBecameAvailable += peerBecameAvailable ;
        GameKitManager.peerBecameUnavailable += peerBecameUnavailable ;
        GameKitManager.receivedConnectionRequestFromPeer += receivedConnectionRequestFromPeer ;
        GameKitManager.peerConnectedForVoiceChat += onPeerConnectedForVoiceChat ;
        GameKitManager.peerDisconnectedFromVoiceChat += onPeerDisconnectedFromVoiceChat ;
    }

    public virtual void OnDestroy()
    {
        // Each removal mirrors a subscription in Start, so the static events stop calling into
        // this object once it is destroyed.
        GameKitManager.peerConnected -= onPeerConnected;
        GameKitManager.peerDisconnected -= onPeerDisconnect;
        GameKitManager.peerPickerCancelled -= onPeerPickerCanceled ;
        GameKitManager.peerBecameAvailable -= peerBecameAvailable ;
        GameKitManager.peerBecameUnavailable -= peerBecameUnavailable ;
        GameKitManager.receivedConnectionRequestFromPeer -= receivedConnectionRequestFromPeer ;
        GameKitManager.peerConnectedForVoiceChat -= onPeerConnectedForVoiceChat ;
        GameKitManager.peerDisconnectedFromVoiceChat -= onPeerDisconnectedFromVoiceChat ;
    }


    public virtual void gameKitTestMethod(string param)
    {
        guiTextFieldTime.text = param;
    }

    public virtual void receivedConnectionRequestFromPeer(string peerId)
    {
        Debug.Log("receivedConnectionRequestFromPeer: " + peerId);
    }

    public virtual void peerBecameAvailable(string peerId)
    {
        Debug.Log("peerBecameAvailable: " + peerId);
    }

    public virtual void peerBecameUnavailable(string peerId)
    {
        Debug.Log("peerBecameUnavailable: " + peerId);
    }

    public virtual void onPeerConnected(string peerId)
    {
        guiTextField.text = "Peer connected: " + peerId;
        Debug.Log("PeerConnected event fired with peerId: " + peerId);

        // Each connect event starts a further sender, and a disconnect stops all of them at once.
        StartCoroutine(sendTouchesToPeer());
    }


    public virtual void onPeerDisconnect(string peerId)
    {
        guiTextField.text = "Peer disconnected: " + peerId;
        Debug.Log("PeerDisconnected event fired with peerId: " + peerId);
        StopAllCoroutines();
    }


    public virtual void onPeerPickerCanceled()
    {
        guiTextField.text = "PeerPicker cancelled";
        Debug.Log("PeerPickerCancelled event fired ");
    }

    public virtual void onPeerConnectedForVoiceChat(string peerId)
    {
        Debug.Log("Peer connected for voice chat: " + peerId);
    }


    public virtual void onPeerDisconnectedFromVoiceChat(string peerId)
    {
        Debug.Log("Peer disconnected from voice chat: " + peerId);
    }


    public virtual IEnumerator sendTouchesToPeer()
    {
        Debug.Log("starting to send touches");
        while( GameKitManager.isConnected() ) {
            if( Input.touchCount > 0 ) {
                var touch = Input.GetTouch( 0 );
                if (touch.phase == TouchPhase.Moved) {
                    // Only drags of the first touch that are right of 185 screen pixels are sent.
                    if (touch.position.x > 185) {
                        // A depth of 10 projects the touch onto a plane 10 units in front of the
                        // main camera.
                        var touchPoint = new Vector3(touch.position.x, touch.position.y, 10);
                        var fixedTouch = Camera.main.ScreenToWorldPoint(touchPoint);
                        // The invariant culture keeps a point as the decimal mark, so the comma
                        // only separates the values: world (1.5, -2.25) becomes "1.5,-2.25".
                        var touchData = fixedTouch.x.ToString(CultureInfo.InvariantCulture) + "," + fixedTouch.y.ToString(CultureInfo.InvariantCulture);

                        GameKitBinding.sendData("GameKitTestObject", "touchMovedToLocation", touchData, false);
                    }
                }
            }
            // At most one message per 0.1 seconds, about ten a second while dragging.
            yield return new WaitForSeconds( 0.1f );
        }
        Debug.Log("done sending touches due to lack of peers");
    }


    public virtual void touchMovedToLocation(string param)
    {
        var loc = param.Split(',');
        // Messages that don't split into exactly two parts are ignored, and float.Parse throws on
        // a part that isn't a number.
        if(loc.Length == 2){
            // Both ends use the invariant culture, so the decimal separator is always a point.
            float x = float.Parse(loc[0], CultureInfo.InvariantCulture);
            float y = float.Parse(loc[1], CultureInfo.InvariantCulture);
            // Z is set to 0, so the sender's projection depth is not kept.
            var point = new Vector3(x, y, 0);
            someTransform.position = point;
        }
    }
}
