/*
 * Draws a per-track minimap and moves car markers over it. initialise copies the track image into
 * the quad's texture, finds named corner and marker objects in the scene, and measures the map
 * extent. It also allocates the arrays the other methods index, so it must run first.
 * linkCarToMiniMap assigns car transforms to marker slots, with the local player always in slot 0.
 * Each Update maps linked cars from the scene rectangle into the map rectangle and turns the
 * player marker to match the car's heading.
 */
using UnityEngine;
using System;

[Serializable]
public class UIMiniMapHandler : MonoBehaviour
{
	//----------
	private GameObject UI_object_MiniMap;
	private Mesh Mesh__MiniMap;
	
	private Vector2[] uvs;
	private Vector2[] uvs_default_MiniMap;
	private float uvs_MiniMap_Usize, uvs_MiniMap_Vsize;
	
	private Transform mapCorner_TL, mapCorner_BR, sceneCorner_TL, sceneCorner_BR;
	
    private Transform[] cars;
    private GameObject[] marker;
    private Transform[] markerTrans;
    private int numCars;
    private int currentMap;
    private bool localPlayerMarked;
    public float mapWidth;
    public float mapHeight;

	//----------
	public virtual void  Start (){
	}
	
	//----------
    public virtual void  Update()
    {
        if (numCars == 0) return;

        // On these tracks, scene Z drives the marker's horizontal position and scene X drives its
        // vertical one.
        bool invertXY; invertXY = false;
		
		switch(currentMap)
		{
			case 0:
			case 1:
			case 2:
			case 3:
			case 6:
			case 11:
			case 12:
			case 17:
				invertXY = true;
				break;
		}

		float x; x = 0;
		float y; y = 0;
		
		// The else pairs with the inner if, so an active marker whose car has been destroyed is
		// hidden, and any other active marker is placed.
		for(int c = 0; c < Consts.MAX_NUM_CARS; c++) 
			if(marker[c].active) if(cars[c] == null) marker[c].active = false;
			else
			{
				// 1:1 pixel calculation:
				x = (cars[c].position.x - sceneCorner_TL.position.x) / (sceneCorner_BR.position.x - sceneCorner_TL.position.x);
				// Like x above, y is a fraction of the scene rectangle, along Z: 0 at SceneTopLeft
				// and 1 at SceneBottomRight.
				y = (cars[c].position.z - sceneCorner_TL.position.z) / (sceneCorner_BR.position.z - sceneCorner_TL.position.z);
			
				// set marker's X coordinate
				float markerX = (mapWidth * 0.5f) - (invertXY ? y : x) * mapWidth;
				Vector3 temp = markerTrans[c].localPosition;
				markerTrans[c].localPosition = temp = new Vector3(temp.x = markerX, temp.y, temp.z);
			
				// set marker's Y coordinate
				float markerY = (-mapHeight * 0.5f) + (invertXY ? x : y) * mapHeight;
				Vector3 temp2 = markerTrans[c].localPosition;
				markerTrans[c].localPosition = temp2 = new Vector3(temp2.x, temp2.y = markerY, temp2.z);
			}

		if(!marker[0].active) return;
		
		// Adjust Player Marker rotation
        x = Vector3.Angle(Vector3.Scale(cars[0].right, new Vector3(1, 0, 1)), new Vector3(1, 0, 0));
        // Vector3.Angle covers only 0 to 180, so when the right vector leans toward +Z the angle
        // is mirrored to reach a full turn.
        if (Vector3.Angle(Vector3.Scale(cars[0].right, new Vector3(1, 0, 1)), new Vector3(0, 0, 1)) < 90f) x = 360 - x;

		// Example: a right vector along +X gives 0, then 180 here; with the default offset of 180
		// the marker angle becomes 0.
		x = 180 - x;
		y = 0;

		switch(currentMap)
		{
			case 0:
			case 1:
			case 2:
			case 3:
			case 6:
			case 11:
			case 12:
				y = 270;
				break;	
			case 17:
				y = 90;
				break;
			case 19:
				y = 0;
				break;
			default:
				y = 180;
				break;
		}

		float markerAngle = 0 - x + y;
		Vector3 temp3 = markerTrans[0].localEulerAngles;
		markerTrans[0].localEulerAngles = temp3 = new Vector3(temp3.x, temp3.y, temp3.z = markerAngle);
	}

	//----------
	public virtual void initialise(int map)
	{
		print ("++ initialise MiniMap ++");
		print ("    - map: " + map);

		currentMap = map;
        numCars = 0;
		uvs = new Vector2[4];
		uvs_default_MiniMap = new Vector2[4];
		
		UI_object_MiniMap = gameObject;
		Mesh__MiniMap = ((MeshFilter) UI_object_MiniMap.GetComponent(typeof(MeshFilter))).mesh;
		uvs_default_MiniMap = Mesh__MiniMap.uv;
		uvs_MiniMap_Usize = uvs_default_MiniMap[0].x - uvs_default_MiniMap[3].x;
		uvs_MiniMap_Vsize = uvs_default_MiniMap[0].y - uvs_default_MiniMap[3].y;
		
		float uOffset = 0;
		// Shifts the quad's texture window up by four of its own heights and leaves U unchanged.
		float vOffset = 4 * uvs_MiniMap_Vsize;
		
		uvs[0] = new Vector2(uvs_default_MiniMap[0].x + uOffset, uvs_default_MiniMap[0].y + vOffset);
		uvs[1] = new Vector2(uvs_default_MiniMap[1].x + uOffset, uvs_default_MiniMap[1].y + vOffset);
		uvs[2] = new Vector2(uvs_default_MiniMap[2].x + uOffset, uvs_default_MiniMap[2].y + vOffset);
		uvs[3] = new Vector2(uvs_default_MiniMap[3].x + uOffset, uvs_default_MiniMap[3].y + vOffset);
		Mesh__MiniMap.uv = uvs;

		string miniMapName = "MiniMap_Track_" + map;

		// Pads single-digit numbers, so map 7 loads MiniMap_Track_07 and map 12 loads
		// MiniMap_Track_12.
		if(map < 10) miniMapName = "MiniMap_Track_0" + map;
		
		print ("    - miniMapName = " + miniMapName);
		
		Texture2D result = (Texture2D)Resources.Load("MiniMaps/" + miniMapName, typeof(Texture2D));

		Debug.Log("Attempted to load: \"" + "MiniMaps/" + miniMapName + "\", result: " + result);
		
		Texture2D MiniMapTex = (Texture2D)UI_object_MiniMap.GetComponent<Renderer>().material.mainTexture;

		int resizeX = 440, resizeY = 340;
		
		Color[] Underlay = ScalePixels(result, resizeX, resizeY);

		// Writes the 440 by 340 block two pixels in from the right and top edges, so the texture
		// must be readable and at least 442 by 342.
		MiniMapTex.SetPixels(MiniMapTex.width - resizeX - 2, MiniMapTex.height - resizeY - 2, resizeX, resizeY, Underlay, 0);
		MiniMapTex.Apply(false);	// do not update mipmaps

		// Each named object must exist in the scene, because GameObject.Find returns null for a
		// missing name and the transform access then throws.
		mapCorner_TL = GameObject.Find("UI_hud_MiniMap_ExtentsTopLeft").transform;
        mapCorner_BR = GameObject.Find("UI_hud_MiniMap_ExtentsBottomRight").transform;
        sceneCorner_TL = GameObject.Find("SceneTopLeft").transform;
        sceneCorner_BR = GameObject.Find("SceneBottomRight").transform;
		
        int MAX_NUM_CARS = Consts.MAX_NUM_CARS;

		marker = new GameObject[MAX_NUM_CARS];
		markerTrans = new Transform[MAX_NUM_CARS];
		cars = new Transform[MAX_NUM_CARS];
		
		marker[0] = GameObject.Find("UI_hud_MiniMap_PlayerMarker");
		markerTrans[0] = marker[0].transform;
		marker[0].active = false;
		
        for(int c = 1; c < MAX_NUM_CARS; c++)
		{
            marker[c] = GameObject.Find("UI_hud_MiniMap_Marker" + (c+1));
			markerTrans[c] = marker[c].transform;
			marker[c].active = false;
		}

        localPlayerMarked = false;

        // Rotate is relative, so these tilts add up if initialise runs again in the same scene.
        if (map == 7) GameObject.Find("UI_hud_MiniMap_MarkerMapOrientation").transform.Rotate(Vector3.forward * -22f);
        else if(map == 10) GameObject.Find("UI_hud_MiniMap_MarkerMapOrientation").transform.Rotate(Vector3.forward * -14f);
        else if (map == 16) GameObject.Find("UI_hud_MiniMap_MarkerMapOrientation").transform.Rotate(Vector3.forward * 18f);
        else if (map == 20) GameObject.Find("UI_hud_MiniMap_MarkerMapOrientation").transform.Rotate(Vector3.forward * 6f);
        else if(map == 22) GameObject.Find("UI_hud_MiniMap_MarkerMapOrientation").transform.Rotate(Vector3.forward * -30f);

		mapWidth = (mapCorner_BR.position.x - mapCorner_TL.position.x);
        mapHeight = (mapCorner_BR.position.y - mapCorner_TL.position.y);
	}
	
	//----------
	private Color[] ScalePixels(Texture2D source, int width, int height)
	{
		// Holds bilinear samples of the whole source, stored row by row from the bottom as
		// SetPixels expects; v walks columns and u walks rows. For width 440, column 439 samples U
		// = 439/440, about 0.998.
		Color[] pix = new Color[width * height];
		
		float uStep = 1f / (float)(width * 1f);
		float vStep = 1f / (float)(height * 1f);
		
		for(int v = 0; v < width; v++){
			for(int u = 0; u < height; u++){
				pix[ (u*width) + v] = source.GetPixelBilinear((float) v * uStep, (float) u * vStep);
			}
		}
		return pix;
	}
	
	//----------
	
	public virtual void  linkCarToMiniMap (int car, Transform tf, bool localPlayer){
		if(localPlayer == true){
			cars[0] = tf;
			marker[0].active = true;
            localPlayerMarked = true;
		}else{
			// numCars already counts the player once the player is marked, so it is the next free
			// slot; before that, one is added to keep slot 0 free. Example: an opponent linked
			// first goes to slot 1, the player to slot 0, and the next opponent to slot 2.
			if(localPlayerMarked == true){
				cars[numCars] = tf;
				marker[numCars].active = true;
			}else{
				cars[numCars + 1] = tf;
				marker[numCars + 1].active = true;
			}
		}
        numCars++;
    }
}
