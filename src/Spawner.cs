using UnityEngine;

[System.Serializable]
public class Spawner : MonoBehaviour
{
	private GameObject[] cars = new GameObject[0];
	private Texture[] carTextures = new Texture[0];

	// One car per race slot, on the spawn point of its start position.
	public virtual void spawnCars()
	{
		bool multiplayer = GameManager.game_Mode == gameMode.multiplayer;
		string spawnName = GameManager.race_Reverse ? "RaceSpawn_Reverse" : "RaceSpawn";
		cars = new GameObject[GameManager.race_NumCars];
		carTextures = new Texture[GameManager.race_NumCars];
		for (int i = 0; i < GameManager.race_NumCars; i++)
		{
			int position = GameManager.race_PlayerStartPosition[i];
			Transform spawn = GameObject.Find(spawnName + position).transform;
			Rigidbody car = Instantiate(GameManager.carPrefabObjects[GameManager.MPplayer[i].carType], spawn.position, spawn.rotation) as Rigidbody;
			car.name = "Car" + (multiplayer ? GameManager.MPplayer[i]._netID : i.ToString());
			CarBaseLogic logic = (CarBaseLogic)car.GetComponent(typeof(CarBaseLogic));
			logic.setCarID(i);
			logic.carType = (carTypes)GameManager.MPplayer[i].carType;
			logic.race_Position = position;
			GameManager.MPplayer[i].carObject = car.gameObject;
			cars[i] = car.gameObject;
			carTextures[i] = BodyRenderer(i).material.mainTexture;
		}
	}

	// Puts each car body's texture back on its material, for when the device lost them while the
	// game was in the background.
	public virtual void AtlasGameObjectTextures()
	{
		for (int i = 0; i < cars.Length; i++)
		{
			if (cars[i])
				BodyRenderer(i).material.mainTexture = carTextures[i];
		}
	}

	public virtual Renderer BodyRenderer(int i)
	{
		return (Renderer)cars[i].transform.Find("CarBody").GetComponent(typeof(Renderer));
	}
}
