/*
 * Draws a column of immediate-mode test buttons that drive the GameKit binding: they show the peer
 * picker, choose server or client session mode, list peers, send the current level time, close the
 * session, read a peer's display name and turn on voice chat. The send buttons target a GameObject
 * named GameKitTestObject and its gameKitTestMethod, a method of that name exists on
 * GameKitTestObjectJS. OnGUI may run several times a frame, and each button acts on the pass that
 * reports the click.
 */
using UnityEngine;
using System;

[System.Serializable]
public class GameKitGUIManagerJS : MonoBehaviour
{
    public virtual void OnGUI()
    {
        float yPaddingFromTop = 5;
        float xPadding = 10;
        float buttonHeight = 30;
        float yPaddingBtwButtons = 35;
        float buttonWidth = 160;

        // scale everything for retina devices
        if( Screen.width >= 960 )
        {
            buttonHeight *= 2;
            yPaddingBtwButtons *= 2;
            buttonWidth *= 2;
        }

        // Each button sits one step below the last, and only the heights, widths and step double
        // from 960 pixels wide. At that width the fourth button's top is 5 + 3 × 70 = 215.
        if( GUI.Button( new Rect( xPadding, yPaddingFromTop, buttonWidth, buttonHeight ), "Show Peer Picker" ) )
            GameKitBinding.showPeerPicker( true );

        yPaddingFromTop += yPaddingBtwButtons;
        if( GUI.Button( new Rect( xPadding, yPaddingFromTop, buttonWidth, buttonHeight ), "Set Session Mode Server" ) )
            GameKitBinding.setSessionMode( GameKitSessionMode.Server );

        yPaddingFromTop += yPaddingBtwButtons;
        if( GUI.Button( new Rect( xPadding, yPaddingFromTop, buttonWidth, buttonHeight ), "Set Session Mode Client" ) )
            GameKitBinding.setSessionMode( GameKitSessionMode.Client );

        yPaddingFromTop += yPaddingBtwButtons;
        if( GUI.Button( new Rect( xPadding, yPaddingFromTop, buttonWidth, buttonHeight ), "Get Connected Peers" ) )
        {
            string[] peers = GameKitBinding.getConnectedPeers() as string[];
            Debug.Log("Total connected peers: " + peers.Length.ToString());
        }

        yPaddingFromTop += yPaddingBtwButtons;
        if( GUI.Button( new Rect( xPadding, yPaddingFromTop, buttonWidth, buttonHeight ), "Send Time to Peers" ) ){
            string returnValue = GameKitBinding.sendData( "GameKitTestObject", "gameKitTestMethod", Time.timeSinceLevelLoad.ToString(), false );
            // A non-empty returned string is treated as the failure message.
            if(returnValue.Length > 0)
                Debug.Log("failed to send: " + returnValue);
        }

        yPaddingFromTop += yPaddingBtwButtons;
        if( GUI.Button( new Rect( xPadding, yPaddingFromTop, buttonWidth, buttonHeight ), "Send Time to 1st Peer" ) )
        {
            var sessionMode = (int)GameKitBinding.currentSessionMode();
            Debug.Log("current sessionMode: " + sessionMode);

            // Sends only when this device is the session server and GameKitManager lists at least
            // one peer.
            if(sessionMode == (int)GameKitSessionMode.Server && GameKitManager.connectedPeers.Count > 0){
                Debug.Log("We are server.  Sending to first peer: " + GameKitManager.connectedPeers[0]);
                string[] p = {GameKitManager.connectedPeers[0]};
                string returnValue = GameKitBinding.sendMessageToPeers( p, "GameKitTestObject", "gameKitTestMethod", Time.timeSinceLevelLoad.ToString(), false );
                if(returnValue.Length > 0)
                    Debug.Log("failed to send: " + returnValue);
            }

        }

        yPaddingFromTop += yPaddingBtwButtons;
        if( GUI.Button( new Rect( xPadding, yPaddingFromTop, buttonWidth, buttonHeight ), "Invalidate Session" ) )
            GameKitBinding.invalidateSession();

        yPaddingFromTop += yPaddingBtwButtons;
        if( GUI.Button( new Rect( xPadding, yPaddingFromTop, buttonWidth, buttonHeight ), "Get Peer Display Name" ) ){
            // This return ends OnGUI for the pass, so the voice chat button below is not drawn on
            // the frame this is clicked with no peers.
            if(GameKitManager.connectedPeers.Count == 0)
                return;

			var peer = GameKitManager.connectedPeers[0];
            var displayName = GameKitBinding.displayNameForPeer( peer );
            Debug.Log("Display name for first peer is: " + displayName);
        }

        yPaddingFromTop += yPaddingBtwButtons;
        if( GUI.Button( new Rect( xPadding, yPaddingFromTop, buttonWidth, buttonHeight ), "Enable Voice Chat" ) )
            GameKitBinding.setVoiceChatEnabled( true );
    }
}
