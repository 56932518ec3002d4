/*
 * Owns the Rev and enemy vehicles and the grid of Rev call buttons. Awake must run first: it
 * publishes the static Instance, indexes button sprites by name, hides all button lines, loads the
 * definitions, pre-builds two vehicles per model, and creates one hidden button per Rev
 * definition, showing those without conditions. Vehicles are built from Resources prefabs with a
 * Rigidbody, health, slider, side behaviour and drive audio added in code, and are reused while
 * inactive. Buttons are laid out toward negative X, with lines stacking toward positive Y, by
 * shared offset counters that Reposition and RemoveRevVehiclesButton both update.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class VehiclesManager : MonoBehaviour
{
	public enum VehicleType
	{
		Rev,Enemy
	};

	public enum VehicleStyle
	{
		SmallCar,BigCar,Truck,Tank,Bus
	};

	/// <summary>
	/// Event signatures used by vehicle components; HealthChange passes the previous frame's health
	/// and the current one.
	/// </summary>
	public delegate void HealthChange(float LastFrameHealth,float Health);

	public delegate void VehicleDestroy();

	public delegate void VehicleFirstDamage();

	public delegate void VehicleEnable();

	public delegate void VehicleCollision(Vehicle Other,Vector3 Impulse);

	public delegate void VehicleToolCollision(VehicleTool Other, Vector3 Impulse);

	public static VehiclesManager Instance;

	/// <summary>
	/// Pool keyed by model name; each list holds every instance built for that model, active or
	/// not. Enemy and Rev models share this one dictionary, so a name listed on both sides ends up
	/// with the Rev list.
	/// </summary>
	public Dictionary<string, List<Vehicle>> VehiclesPoolLU;

	public RectTransform RevVehiclesButtons;

	public GameObject RevVehicleButton;
    /// <summary>
    /// Capacity of the line being filled; Reposition lowers it by one for each new line, down to 2,
    /// giving 4, 3, 2, 2 and so on.
    /// </summary>
    int ButtonsPerLine = 4;

	float currentButtonsXOffset = 0 ; //contains the X coordinate of the last button that was added , to compute the next button X position.

	float currentButtonsYOffset = 0 ;  //contains the Y coordinate of the last button that was added , to compute the next button y position.
	/// <summary>
	/// Negative spacing: each step along a line is the button width minus 20, so a width of 100
	/// moves the next button 80 further toward negative X.
	/// </summary>
	float XDistanceBetweenButtons=-20 ;

	/// <summary>
	/// Also negative: a new line starts at the old Y plus the button height minus 15.
	/// </summary>
	float YDistanceBetweenButtons = -15;

	/// <summary>
	/// Filled in Awake from VehiclesSprites by sprite name; a later sprite with the same name
	/// replaces an earlier one.
	/// </summary>
	Dictionary<string, Sprite> VehiclesSpritesDictionary = new Dictionary<string, Sprite>();

    /// <summary>
    /// Buttons placed on the current line; Reposition starts a new line when this reaches
    /// ButtonsPerLine.
    /// </summary>
    int AddedButtonsToCurrentLine = 0;

    /// <summary>
    /// Index into VehiclesButtonsLines of the line being filled; indexes past the list's end place
    /// buttons without activating a line object.
    /// </summary>
    int CurrentLineIndex = 0;

    /// <summary>
    /// Set on each enemy pick by GetVehicleFromPool; NonSerialized keeps Unity from saving it, so
    /// it starts null.
    /// </summary>
    [System.NonSerialized]
    public Vehicle LastActivatedEnemyVehicle;

    [System.NonSerialized]
    public Vehicle LastActivatedRevVehicle;

    public AudioClip RepassGasAudioClip;
    public AudioClip DefaultDriveSound;
    public AudioClip BrakesAudioClip;

    public float MinimumCollisionForce = 10000;

    public float MaximumCollisionForce = 80000;

    public HealthSlider HealthSlider;

    public List<Sprite> VehiclesSprites;

    public List<GameObject> VehiclesButtonsLines;

    /// <summary>
    /// Cleared by DisableButtons and set by EnableCallableVehiclesButtons and Awake;
    /// VehicleButtonUI checks it before re-enabling a button after its wait.
    /// </summary>
    public bool CanCallCar = true;


	/// <summary>
	/// Looked up by name on every read; Unity's NameToLayer returns -1 when no such layer exists.
	/// </summary>
	public static int EnemyLayer
	{
		get { return LayerMask.NameToLayer ("EnemyVehicle"); }
	}
	public static int RevLayer 
	{
		get { return LayerMask.NameToLayer ("RevVehicle"); }
	}


	void Awake()
	{
		Instance = this;
		foreach(Sprite s in VehiclesSprites)
		{
			VehiclesSpritesDictionary[s.name] = s;
		}

		// All line objects start hidden; Reposition activates each one as its first button is
		// placed.
		for(int i=0;i<VehiclesButtonsLines.Count;i++)
		{
			VehiclesButtonsLines[i].SetActive(false);
		}

		CanCallCar = true;

		// Definitions must be loaded before pooling and button creation, because both iterate the
		// VehiclesDefinitions lists.
		VehiclesDefinitions.DefineVehicles ();
		PoolSomeVehicles ();
		AddNotConditionedRevVehiclesButtons();
	}


	/// <summary>
	/// Greys out every existing Rev button, visible or not, by blocking interaction and painting
	/// its icon with the disabled colour; clearing CanCallCar also stops buttons from re-enabling
	/// after their wait.
	/// </summary>
	internal void DisableButtons()
	{
		CanCallCar = false;
		foreach(VehicleDefinition VehicleDef in VehiclesDefinitions.RevsDefinition)
		{
			if (VehicleDef.UIButton)
			{
				VehicleDef.UIButton.Button.interactable = false;
				VehicleDef.UIButton.Icon.color = VehicleDef.UIButton.Button.colors.disabledColor;
			}
		}
	}


	/// <summary>
	/// Only visible buttons whose definition can be called are re-enabled; all other buttons keep
	/// their current state.
	/// </summary>
	internal void EnableCallableVehiclesButtons()
	{
		CanCallCar = true;
		foreach(VehicleDefinition VehicleDef in VehiclesDefinitions.RevsDefinition)
		{
			if (VehicleDef.UIButton && VehicleDef.UIButton.gameObject.activeSelf && VehicleDef.CanCall())
			{
				VehicleDef.UIButton.Button.interactable = true;
				VehicleDef.UIButton.Icon.color = VehicleDef.UIButton.Button.colors.normalColor;
			}
		}
	}

	/// <summary>
	/// Leaves every Rev definition with a UIButton, which RemoveRevVehiclesButton reads without a
	/// null check; conditioned buttons stay hidden until ShowRevVehiclesButton is called for them.
	/// </summary>
	void AddNotConditionedRevVehiclesButtons()
	{
		foreach(VehicleDefinition Definition in VehiclesDefinitions.RevsDefinition)
		{
            VehicleButtonUI b = AddRevVehiclesButton(Definition);
            if (Definition.Conditions == null || Definition.Conditions.Count == 0)
            {
                ShowRevVehiclesButton(b);
            }
		}
	}



    /// <summary>
    /// removes the button from the screen , and repsoition each buttons.
    /// </summary>
    /// <param name="Definition"></param>
    public void RemoveRevVehiclesButton(VehicleDefinition Definition)
    {

		// Captured before Remove so the shift below uses the removed button's place and width.
		float VehicleAnchoredXPositon = Definition.UIButton.Rect.anchoredPosition.x ;
		float VehicleAnchoredYPositon= Definition.UIButton.Rect.anchoredPosition.y ;
        float VehicleDefSizeDeltaX = Definition.UIButton.Rect.sizeDelta.x;
        Definition.UIButton.Remove();

        foreach (VehicleDefinition vehicleDef in VehiclesDefinitions.RevsDefinition)
        {
			// Buttons on the same row (exact Y match) with a smaller X were placed after the
			// removed one, since placement runs toward negative X; visible ones slide one step
			// toward +x to close the gap.
			if(vehicleDef.UIButton.Rect.anchoredPosition.y == VehicleAnchoredYPositon)
			{
				if (vehicleDef.UIButton.Rect.anchoredPosition.x < VehicleAnchoredXPositon && vehicleDef.UIButton.gameObject.activeSelf)
				{
					vehicleDef.UIButton.AnimateButtonShift(VehicleDefSizeDeltaX + XDistanceBetweenButtons,"+x");

				}
			}
        }
        
		// If the removed button sat on the line still being filled, the next free slot moves back
		// one step and that line's count drops, never below zero; with width 100 the offset rises
		// by 80.
		if(VehicleAnchoredYPositon == currentButtonsYOffset)
		{
			currentButtonsXOffset += VehicleDefSizeDeltaX + XDistanceBetweenButtons;
			if(AddedButtonsToCurrentLine > 0)
				AddedButtonsToCurrentLine--;
		}
    }


    /// <summary>
    /// A button takes the next free slot at the moment it is shown, so the order in which buttons
    /// are shown sets the layout order.
    /// </summary>
    public void ShowRevVehiclesButton(VehicleButtonUI VehicleButton)
    {
        VehicleButton.gameObject.SetActive(true);
        Reposition(VehicleButton);

    }

    /// <summary>
    /// Creates a new button and sets it's position.
    /// </summary>
    /// <param name="Definition"></param>
    public VehicleButtonUI AddRevVehiclesButton(VehicleDefinition Definition)
    {
        // Created under the buttons container and kept hidden; if no sprite matches
        // Definition.Name, the prefab's icon stays.
        GameObject ButtonGo = GameObject.Instantiate(RevVehicleButton, RevVehiclesButtons.transform);
        VehicleButtonUI VehicleButton = ButtonGo.GetComponent<VehicleButtonUI>();
        if (VehiclesSpritesDictionary.ContainsKey(Definition.Name))
        {
            VehicleButton.Icon.sprite = VehiclesSpritesDictionary[Definition.Name];
        }

        Definition.UIButton = VehicleButton;
        VehicleButton.SetDefinition(Definition);
        VehicleButton.gameObject.SetActive(false);


        return VehicleButton;
        
    }


	/// <summary>
	/// Repositions the buttons anchoredPosition.
	/// </summary>
	/// <param name="VehicleButton"></param>
    void Reposition(VehicleButtonUI VehicleButton)
    {
        if (AddedButtonsToCurrentLine >= ButtonsPerLine)
        {
            currentButtonsXOffset = 0;
            currentButtonsYOffset += VehicleButton.Rect.sizeDelta.y + YDistanceBetweenButtons;
            if (ButtonsPerLine > 2)
                ButtonsPerLine--;
            AddedButtonsToCurrentLine = 0;
            CurrentLineIndex++;
        }

        // Activates the backing object for this row if one is configured.
        if (VehiclesButtonsLines.Count > CurrentLineIndex)
        {
            GameObject line = VehiclesButtonsLines[CurrentLineIndex];
            line.SetActive(true);

        }

        VehicleButton.Rect.anchoredPosition = new Vector2(currentButtonsXOffset, currentButtonsYOffset);

		// Advances the slot for the next button on this line.
		currentButtonsXOffset -= VehicleButton.Rect.sizeDelta.x + XDistanceBetweenButtons;
        AddedButtonsToCurrentLine++;

    }

	/// <summary>
	/// Builds two inactive instances per model, enemies first, then Revs.
	/// </summary>
	public void PoolSomeVehicles()
	{
		VehiclesPoolLU = new Dictionary<string, List<Vehicle>>();
		foreach (VehicleDefinition vehicleDef in VehiclesDefinitions.EnemiesDefinition) 
		{
			foreach (string vehicleName in vehicleDef.Models) 
			{
				VehiclesPoolLU[vehicleName] = new List<Vehicle>();
				for(int i=0;i< 2 ; i++) 
				{
					VehiclesPoolLU[vehicleName].Add (InstantiateVehicle(vehicleName,VehicleType.Enemy));
				}
			}
		}

		foreach(VehicleDefinition VehDef in VehiclesDefinitions.RevsDefinition)
		{
			foreach(string vehicleName in VehDef.Models)
			{
				VehiclesPoolLU[vehicleName] = new List<Vehicle>();

				for (int i = 0; i < 2; i++)
					VehiclesPoolLU[vehicleName].Add(InstantiateVehicle(vehicleName, VehicleType.Rev));
			}
		}
	}

	/// <summary>
	/// Picks from the first enemy definition, in list order, whose UsedCount is below Count, and
	/// returns null once every one is used up; UsedCount is not changed here.
	/// </summary>
	public Vehicle GetEnemyVehicle()
	{
		foreach(VehicleDefinition Definition in VehiclesDefinitions.EnemiesDefinition)
		{
			if (Definition.UsedCount < Definition.Count)
				return GetVehicleFromPool (Definition, VehicleType.Enemy);
		}
		return null;
	}


	// One generator for all picks: time-seeded ones made within one clock tick would repeat a value.
	static readonly System.Random random = new System.Random();

	public Vehicle GetVehicleFromPool(VehicleDefinition Definition,VehicleType Type)
	{
        // Chooses one of the definition's models uniformly at random; an empty Models list makes
        // the index lookup throw.
        string vehcileName = Definition.Models[random.Next(Definition.Models.Count)];
        Vehicle vehcile = GetVehicleFromPool_private(vehcileName, Type);
        // Records the pick in the field for its side.
        if (Type == VehicleType.Enemy)
            LastActivatedEnemyVehicle = vehcile;
        else LastActivatedRevVehicle = vehcile;
        return vehcile;
	}
	/// <summary>
	/// Returns the first inactive instance of that model; otherwise it builds, appends and returns
	/// a new one, so the pool grows on demand. The result is still inactive, and a name with no
	/// pool entry throws KeyNotFoundException.
	/// </summary>
	Vehicle GetVehicleFromPool_private(string Name,VehicleType Type)
	{
		foreach(Vehicle v in VehiclesPoolLU[Name])
		{
			if (!v.gameObject.activeSelf)
				return v;
		}
		VehiclesPoolLU [Name].Add (InstantiateVehicle (Name, Type));
		return VehiclesPoolLU [Name].Last ();
	}

	public Vehicle InstantiateVehicle(string Name, VehicleType Type)
	{
		// The definition is looked up by model name only within this side's list.
		VehicleDefinition VehicleDef = GetVehicleDefintion(Name, Type);

		string VehicleTypeResourcePath = string.Empty;
		if (Type == VehicleType.Enemy)
			VehicleTypeResourcePath = "Enemy";
		else
			VehicleTypeResourcePath = "Rev";

		// Prefabs load from Resources at Vehicles/Enemy/<name> or Vehicles/Rev/<name>; a missing
		// prefab logs an error and returns null.
		string VehicleResourcePath = "Vehicles/" + VehicleTypeResourcePath + "/" + Name;
		Object current = Resources.Load(VehicleResourcePath);
		if(current == null)
		{
			Debug.LogError("Coudn't Load the Vehicle: " + VehicleResourcePath);
			return null;
		}

		GameObject vehicleWrapper = Instantiate(current) as GameObject;
		// Deactivated at once so the instance counts as free in GetVehicleFromPool_private.
		vehicleWrapper.SetActive(false);

		Vehicle vehicleComponent = vehicleWrapper.GetComponent<Vehicle>();
		vehicleComponent.Definition = VehicleDef;

		vehicleComponent.enabled = true;


		// No gravity, with Y and Z position and all rotation frozen, leaves motion along X only;
		// drag and mass come from the definition.
		Rigidbody rb = vehicleWrapper.AddComponent<Rigidbody>();
		rb.useGravity = false;
		rb.drag = VehicleDef.Drag;
		rb.mass = VehicleDef.Mass;
		rb.interpolation = RigidbodyInterpolation.Interpolate;
		rb.constraints = RigidbodyConstraints.FreezePositionY|RigidbodyConstraints.FreezePositionZ|RigidbodyConstraints.FreezeRotation;
			

		vehicleComponent.SetRigidBodyComponent(rb);
		vehicleComponent.Attack = VehicleDef.Attack;
		vehicleComponent.MaxSpeed = VehicleDef.Speed;

		// Health gets the definition's maximum and is linked both ways with the vehicle.
		VehicleHealth health = vehicleWrapper.AddComponent<VehicleHealth>();
		health.SetMaxHealthPoints(VehicleDef.Health);
		health.Vehicle = vehicleComponent;
		vehicleComponent.SetHealthComponent(health);

		// A health slider is added only when the prefab has a child Canvas.
		vehicleComponent.Canvas = vehicleComponent.GetComponentInChildren<Canvas>();
		if(vehicleComponent.Canvas != null)
		{
			HealthSlider slider = Instantiate(HealthSlider,vehicleComponent.Canvas.transform);
			vehicleComponent.SetHealthSlider(slider);
		}

		// Revs drive in the Negative direction and enemies in the Positive direction, each with
		// its own side behaviour component.
		if (Type == VehicleType.Rev)
		{
			BridgesRevVehicle rev = vehicleWrapper.AddComponent<BridgesRevVehicle> ();
			rev.SetVehicle (vehicleComponent);

			vehicleComponent.Direction = Vehicle.DriveDirection.Negative;

		}
		else
		{
			BridgesEnemyVehicle enemy = vehicleWrapper.AddComponent<BridgesEnemyVehicle>();
			enemy.SetVehicle (vehicleComponent);

			vehicleComponent.Direction = Vehicle.DriveDirection.Positive;
		}

        // Looping 3D drive sound with playOnAwake off, so it starts only when played; Doppler is
        // off and the distance range is 30 to 300. It reads DefaultDriveSound through Instance,
        // which Awake sets.
        AudioSource driveAudioSource = vehicleWrapper.AddComponent<AudioSource>();
        driveAudioSource.loop = true;
        driveAudioSource.playOnAwake = false;
        driveAudioSource.clip = VehiclesManager.Instance.DefaultDriveSound;
        driveAudioSource.spatialBlend = 1f;
        driveAudioSource.dopplerLevel = 0;
        driveAudioSource.volume = 0.1f;
        driveAudioSource.maxDistance = 300;
        driveAudioSource.minDistance = 30;
        vehicleComponent.DriveAudioSource = driveAudioSource;

		return vehicleComponent;
	}

    /// <summary>
    /// returns the vehicle definition of a given name.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="Type"></param>
    /// <returns></returns>
    VehicleDefinition GetVehicleDefintion(string name, VehicleType Type)
	{
		// Linear search over this side's definitions: the first definition listing the model wins,
		// and null is returned when none does.
		List<VehicleDefinition> Definitions;

		if (Type == VehicleType.Enemy)
			Definitions = VehiclesDefinitions.EnemiesDefinition;
		else
			Definitions = VehiclesDefinitions.RevsDefinition;

		foreach(VehicleDefinition definition in Definitions)
		{
			foreach(string modelName in definition.Models)
			{
				if (modelName == name)
					return definition;
			}
		}

		return null;
	}
}
