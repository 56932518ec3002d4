/*
 * Manages draggable vehicle tools and their vertical column of buttons. Awake publishes Instance,
 * indexes sprites by name, resets the static active-tool count, loads tool definitions, builds two
 * inactive tools per definition, creates a hidden button for each, shows the unconditioned ones,
 * and subscribes the handler that disables all tool buttons once three tools are active. The tool
 * column stays hidden until the scene manager raises OnGamePlayStarted. Buttons stack downward
 * from a shared offset, and the container's height follows that offset.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VehiclesToolsManager : MonoBehaviour {


	/// <summary>
	/// Static singleton set in Awake and cleared in OnDestroy.
	/// </summary>
	public static VehiclesToolsManager Instance = null;

    public delegate void OnDrop();
    public VehiclesToolsDefinitions.VehicleToolCall OnVehicleToolCall;

    public RectTransform RevVehiclesButtons;

	public GameObject RevVehicleButton;

	public GameObject ToolsWrapper;

    /// <summary>
    /// Y of the next free slot; starts at 0 and becomes more negative as buttons are placed.
    /// </summary>
    float currentButtonsOffset = 0;

	/// <summary>
	/// Gap between stacked buttons; at zero, buttons touch.
	/// </summary>
	float DistanceBetweenButtons = 0;

	public Dictionary<string, List<VehicleTool>> VehiclesToolsPoolLU;

	/// <summary>
	/// Static count of tools in play, shared by every button; reset in Awake and incremented by
	/// VehicleToolButtonUI on a successful drop.
	/// </summary>
	public static int CurrentActiveTools = 0;

    public AudioClip ToolWrongPositionClip;
    public AudioClip ToolEnableClip;


    public HealthSlider HealthSlider;

    public List<Sprite> VehiclesToolsSprites;


    Dictionary<string, Sprite> VehiclesToolsSpritesDictionary = new Dictionary<string, Sprite>();

    public static int ToolsLayer
    {
        get { return LayerMask.NameToLayer("DragItem"); }
    }


	void Awake()
	{
		Instance = this;

		foreach (Sprite s in VehiclesToolsSprites)
		{
			VehiclesToolsSpritesDictionary[s.name] = s;
		}
		CurrentActiveTools = 0;

		VehiclesToolsDefinitions.DefineVehiclesTools ();
		PoolSomeVehiclesTools ();
		AddNotConditionedVehiclesToolsButtons();

		OnVehicleToolCall += OnVehicleToolCallCall;
    }

	/// <summary>
	/// Disables every tool button once 3 or more tools are active.
	/// </summary>
	void OnVehicleToolCallCall(VehicleToolDefinition Definition)
	{
		if (CurrentActiveTools >= 3)
		{
			DisableButtons();
		}
	}

    /// <summary>
    /// Raises OnVehicleToolCall only if it has subscribers; Awake subscribes the limit check.
    /// </summary>
    internal void TriggerOnVehicleToolCall(VehicleToolDefinition vehicleToolDefinition)
    {
		if (OnVehicleToolCall != null)
			OnVehicleToolCall(vehicleToolDefinition);
	}

    private void Start()
	{
		ToolsWrapper.SetActive(false);
		// Needs BridgesSceneManager.Instance to be set before this Start runs.
		BridgesSceneManager.Instance.OnGamePlayStarted += () => { ToolsWrapper.SetActive(true); };
	}



	private void OnDestroy()
	{
		Instance = null;
	}

	public void PoolSomeVehiclesTools()
	{
		// Pools are keyed by tool name, with two inactive instances per definition.
		VehiclesToolsPoolLU = new Dictionary<string, List<VehicleTool>>();
		foreach (VehicleToolDefinition toolDef in VehiclesToolsDefinitions.ToolsDefinitions)
		{
			VehiclesToolsPoolLU[toolDef.Name] = new List<VehicleTool>();
			for (int i = 0; i < 2; i++){
				VehiclesToolsPoolLU[toolDef.Name].Add(InstantiateVehicleTool(toolDef.Name));
			}
		}
	}

	public VehicleTool InstantiateVehicleTool(string Name)
	{
		VehicleToolDefinition VehicleTToolDef = VehiclesToolsDefinitions.GetVehicleToolDefintion(Name);


		
		// Loaded from Resources at Vehicles/Tools/<name>; a missing prefab logs an error and
		// returns null.
		string VehicleResourcePath = "Vehicles/Tools/" + Name;
		Object current = Resources.Load(VehicleResourcePath);
		if(current == null)
		{
			Debug.LogError("Coudn't Load the Vehicle Tool: " + VehicleResourcePath);
			return null;
		}



		GameObject VehicleToolWrapper = Instantiate(current) as GameObject;
		VehicleToolWrapper.SetActive(false);

		VehicleTool vehicleToolComponent = VehicleToolWrapper.GetComponent<VehicleTool>();
		vehicleToolComponent.Definition = VehicleTToolDef;
		
		vehicleToolComponent.enabled = true;


		// Kinematic, so physics forces do not move the tool; Y and Z position and all rotation are
		// also frozen.
		Rigidbody rb = VehicleToolWrapper.AddComponent<Rigidbody>();
		rb.useGravity = false;
		rb.drag = 1;
		rb.mass = VehicleTToolDef.Mass;
		rb.isKinematic = true;
		rb.constraints = RigidbodyConstraints.FreezePositionY|RigidbodyConstraints.FreezePositionZ|RigidbodyConstraints.FreezeRotation;
		
		vehicleToolComponent.SetRigidBodyComponent(rb);
		vehicleToolComponent.Attack = VehicleTToolDef.Attack;

		VehicleToolHealth health = VehicleToolWrapper.AddComponent<VehicleToolHealth>();
		health.SetMaxHealthPoints(VehicleTToolDef.Health);
		health.VehicleTool = vehicleToolComponent;
		vehicleToolComponent.SetHealthComponent(health);

		vehicleToolComponent.Canvas = vehicleToolComponent.GetComponentInChildren<Canvas>();
		if(vehicleToolComponent.Canvas != null)
		{
			HealthSlider slider = Instantiate(HealthSlider,vehicleToolComponent.Canvas.transform);
			vehicleToolComponent.SetHealthSlider(slider);
		}
	

		return vehicleToolComponent;
	}

	void AddNotConditionedVehiclesToolsButtons()
	{
		foreach(VehicleToolDefinition Definition in VehiclesToolsDefinitions.ToolsDefinitions)
		{
            VehicleToolButtonUI button = AddVehicleToolButton(Definition);
			// Conditioned buttons are created but stay hidden until ShowButton is called for them.
			if(Definition.Conditions == null || Definition.Conditions.Count == 0)
			{
				ShowButton(button);
			}
		}
	}

	public VehicleToolButtonUI AddVehicleToolButton(VehicleToolDefinition Definition)
	{
		GameObject ButtonGo = GameObject.Instantiate(RevVehicleButton, RevVehiclesButtons.transform);
		VehicleToolButtonUI VehicleButton = ButtonGo.GetComponent<VehicleToolButtonUI>();
		if (VehiclesToolsSpritesDictionary.ContainsKey(Definition.Name))
		{
			VehicleButton.Icon.sprite = VehiclesToolsSpritesDictionary[Definition.Name];
		}

		Definition.UIButton = VehicleButton;
		VehicleButton.SetDefinition(Definition);
		VehicleButton.gameObject.SetActive(false);


		return VehicleButton;
	}

	/// <summary>
	/// Only blocks interaction; unlike the vehicle buttons, icons keep their colour.
	/// </summary>
	internal void DisableButtons()
	{
		foreach (VehicleToolDefinition VehicleDef in VehiclesToolsDefinitions.ToolsDefinitions)
		{
			if (VehicleDef.UIButton)
			{
				VehicleDef.UIButton.Button.interactable = false;
            }
		}

	}

	/// <summary>
	/// Re-enables only visible buttons whose definition can be called; CurrentActiveTools is not
	/// checked here.
	/// </summary>
	internal void EnableCallableVehiclesToolsButtons()
	{
		foreach (VehicleToolDefinition VehicleDef in VehiclesToolsDefinitions.ToolsDefinitions)
		{
			if (VehicleDef.UIButton && VehicleDef.UIButton.gameObject.activeSelf && VehicleDef.CanCall())
			{
				VehicleDef.UIButton.Button.interactable = true;
			}
		}
	}
    public void ShowButton(VehicleToolButtonUI VehicleButton)
    {
        VehicleButton.gameObject.SetActive(true);
        Reposition(VehicleButton);

    }
    public void RemoveVehiclesToolsButton(VehicleToolDefinition Definition)
	{
		
		float ItemAnchoredXPos = Definition.UIButton.Rect.anchoredPosition.x;
		float ItemAnchoredYPos = Definition.UIButton.Rect.anchoredPosition.y;
		float ItemSizeDeltaX = Definition.UIButton.Rect.sizeDelta.x;
		float ItemSizeDeltaY = Definition.UIButton.Rect.sizeDelta.y;
		Definition.UIButton.Remove();
		foreach (VehicleToolDefinition vehicleDef in VehiclesToolsDefinitions.ToolsDefinitions)
		{
			// Visible buttons lower in the column than the removed one slide up by its height plus
			// the gap.
			if (vehicleDef.UIButton.Rect.anchoredPosition.y < ItemAnchoredYPos && vehicleDef.UIButton.gameObject.activeSelf)
			{
				vehicleDef.UIButton.AnimateButtonShift(ItemSizeDeltaY + DistanceBetweenButtons,"+y");

			}
		}
        currentButtonsOffset -= ItemSizeDeltaY + DistanceBetweenButtons;
        RevVehiclesButtons.sizeDelta = new Vector2(RevVehiclesButtons.sizeDelta.x, Mathf.Abs(currentButtonsOffset));
    }

    void Reposition(VehicleToolButtonUI VehicleButton)
    {
		// Each button sits at x 0 and the current offset; the offset then drops by its height plus
		// the gap, and the container grows to match. With height 60, buttons sit at 0, -60 and
		// -120, and the container is 180 tall after the third.
		VehicleButton.Rect.anchoredPosition = new Vector2(0, currentButtonsOffset);
        currentButtonsOffset -= VehicleButton.Rect.sizeDelta.y + DistanceBetweenButtons;
        RevVehiclesButtons.sizeDelta = new Vector2(RevVehiclesButtons.sizeDelta.x, Mathf.Abs(currentButtonsOffset - DistanceBetweenButtons));
    }


    /// <summary>
    /// VehicleToolButtonUI keeps the returned instance until DragEnded checks the drop.
    /// </summary>
    public VehicleTool ShowVehicleTool(VehicleToolDefinition Definition)
	{
		
		VehicleTool v = GetVehicleToolFromPool(Definition);
        v.Show();
		return v;
	}
	/// <summary>
	/// Returns the first inactive tool with that name; otherwise it appends and returns a newly
	/// built one.
	/// </summary>
	VehicleTool GetVehicleToolFromPool_private(string Name)
	{
	
		foreach (VehicleTool v in VehiclesToolsPoolLU[Name])
		{
			if (!v.gameObject.activeSelf)
				return v;
		}
		VehiclesToolsPoolLU[Name].Add(InstantiateVehicleTool(Name));
		return VehiclesToolsPoolLU[Name].Last();
	}

	public VehicleTool GetVehicleToolFromPool(VehicleToolDefinition Definition)
	{
		return GetVehicleToolFromPool_private(Definition.Name);
	}

    
}
