/*
 * Shows one of several car skins by shifting the body mesh's UV coordinates across a texture
 * atlas, and saves the chosen index under "careerSkin" in PlayerPrefs. In a race, Start finds the
 * "CarBody" child mesh, shifts it by a per-car starting offset, then takes random skin steps or
 * restores the saved skin. In a menu, Start keeps the mesh's original UVs in uvsReset, and
 * incrementSkinMenu rebuilds the UVs from that copy each time. skinCar adds to the UVs already on
 * the mesh, so its shifts build up one after another.
 */
using UnityEngine;

[System.Serializable]
public class SkinSelector : MonoBehaviour
{
    private float xOffset;

    private float yOffset;

    public bool livesForever;

    public int car;

    /// <summary>
    /// Skin index within the car's cycle: 0 to 3 for most cars and 0 to 2 for car 3.
    /// </summary>
    private int presentSkin = 0;

    public bool chooseSkinOnBoot;

    public bool isMenu;

    /// <summary>
    /// Original menu UVs, filled in by the menu path of Start; incrementSkinMenu and resetUVs both
    /// rely on it.
    /// </summary>
    public Vector2[] uvsReset;

    private Mesh Mesh__CarBody;

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
        if (!(isMenu))
        {

            Mesh__CarBody = (transform.Find("CarBody").gameObject.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
            
            if (((int)(car) == 1))
            {
                // Starting shift for this car. skinCar adds to the mesh's current UVs, so later
                // steps build on this value.
                skinCar(-(0.25f));
            }

            if (((int)(car) == 2))
            {
                skinCar(-(0.75f));
            }

            int skinSteps = default(int);
            // Range with ints excludes the upper bound, so this gives 0 to 3 extra skin steps; the
            // saved career car takes none, as its saved skin is put on below.
            skinSteps = UnityEngine.Random.Range(0, 4);
            // The saved career car takes no random steps, because its saved skin is put on below.
            if (((int)(PlayerPrefs.GetInt("careerCar")) == (int)(car)) && chooseSkinOnBoot) skinSteps = 0;
            int stepsDone = 0;
            while (stepsDone++ < skinSteps)
            {
                incrementSkin();
            }
        }
        else
        {
            Mesh__CarBody = (GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
            
            uvsReset = new Vector2[Mesh__CarBody.vertices.Length];
            // Mesh.uv returns a copy, so uvsReset keeps the unshifted UVs even after the mesh's
            // UVs are changed.
            uvsReset = Mesh__CarBody.uv;

        }
        if ((((int)(PlayerPrefs.GetInt("careerCar")) == (int)(car)) && chooseSkinOnBoot))
        {
            presentSkin = (int)(PlayerPrefs.GetInt("careerSkin"));
            print(("present skin is " + presentSkin));
            // Each skin step moves x by 0.25, so a saved skin of 2 moves x by a further 0.5 on top
            // of any per-car shift already applied.
            skinCar((0.25f * (int)(presentSkin)));
        }
    }

    public virtual void setCarType(int carType)
    {
        car = (int)(carType);
    }

    public virtual void resetUVs()
    {
        Mesh__CarBody.uv = uvsReset;
    }

    /// <summary>
    /// Adds skinOffset to x and the stored yOffset to y on every UV, then removes this component
    /// unless livesForever is set.
    /// </summary>
    public virtual void skinCar(float skinOffset)
    {
        xOffset = (float)(skinOffset);
        if ((Mesh__CarBody == null))
        {

            Mesh__CarBody = (GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
        }
        Vector2[] UVS = new Vector2[Mesh__CarBody.vertices.Length];
        UVS = Mesh__CarBody.uv;
        for (int i = 0; i < UVS.Length; i++)
        {
            UVS[i] = new Vector2((UVS[i].x + xOffset), (UVS[i].y + yOffset));
        }
        Mesh__CarBody.uv = UVS;
        if (!(livesForever))
        {
            // Unity carries out Destroy at the end of the frame, so several calls within one frame
            // still run.
            Destroy(this);
        }
    }

    /// <summary>
    /// Lays skins out as a 2x2 grid of half-size cells and subtracts y, moving down the atlas. For
    /// car 3, indexes 0, 1 and 2 map to (0,0), (0.5,0) and (0.5,0.5). For other cars, 0 to 3 map to
    /// (0,0), (0.5,0), (0,0.5) and (0.5,0.5). Going past the last index resets it to 0 with both
    /// offsets at 0.
    /// </summary>
    public virtual void incrementSkinMenu()
    {
        Vector2[] UVS = new Vector2[Mesh__CarBody.vertices.Length];

        ++presentSkin;
        xOffset = 0;
        yOffset = 0;
        if (((int)(car) == 3))
        {
            if (((int)(presentSkin) == 1))
            {
                xOffset = 0.5f;
                yOffset = 0;
            }

            if (((int)(presentSkin) == 2))
            {
                xOffset = 0.5f;
                yOffset = 0.5f;
            }

            if (((int)(presentSkin) > 2))
            {
                presentSkin = 0;
            }
        }
        else
        {
            if (((int)(presentSkin) == 1))
            {
                xOffset = 0.5f;
                yOffset = 0;
            }

            if (((int)(presentSkin) == 2))
            {
                xOffset = 0;
                yOffset = 0.5f;
            }

            if (((int)(presentSkin) == 3))
            {
                xOffset = 0.5f;
                yOffset = 0.5f;
            }

            if (((int)(presentSkin) > 3))
            {
                presentSkin = 0;
            }
        }
        for (int i = 0; i < UVS.Length; i++)
        {
            // Built from uvsReset rather than the current UVs, so repeated calls never build up.
            // This needs uvsReset to have one entry per vertex.
            UVS[i] = new Vector2((uvsReset[i].x + xOffset), (uvsReset[i].y - yOffset));
        }
        Mesh__CarBody.uv = UVS;
        PlayerPrefs.SetInt("careerSkin", (int)(presentSkin));
    }

    /// <summary>
    /// Steps right by 0.25 and wraps back by the total distance moved. For most cars, index 3 goes
    /// to 0 with a shift of -0.75, so the net x shift returns to zero. For car 3, index 2 goes to 0
    /// with a shift of -0.5.
    /// </summary>
    public virtual void incrementSkin()
    {
        if (((int)(car) != 3))
        {
            if (((int)(presentSkin) > 2))
            {
                presentSkin = 0;
                skinCar(-(0.75f));
            }
            else
            {
                ++presentSkin;
                skinCar(0.25f);
            }
        }
        else
        {
            if (((int)(presentSkin) > 1))
            {
                presentSkin = 0;
                skinCar(-(0.5f));
            }
            else
            {
                ++presentSkin;
                skinCar(0.25f);
            }
        }
        PlayerPrefs.SetInt("careerSkin", (int)(presentSkin));
        print(("Skin set as " + presentSkin));
    }
}
