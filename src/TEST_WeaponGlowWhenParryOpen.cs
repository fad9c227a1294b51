/*
 * Tints this renderer's material with openColor while the parry counter window is open, otherwise
 * restoring the colour read at Start.
 */
using UnityEngine;

public class TEST_WeaponGlowWhenParryOpen : MonoBehaviour
{
	public ParryCounterWindow parryCounterWindow;
	public WeaponPower weaponPower;
	
	Material material;
	
	public Color openColor = Color.red;
	public Color powerColor_1 = Color.green;
	public Color powerColor_2 = Color.black;
	
	Color origCol;
	Color baseCol { get { return origCol; } }
	
	// Use this for initialization
	void Start ()
	{
		material = renderer.material;
		origCol = Imaging.GetColor(material);
	}
	
	// Update is called once per frame
	void Update ()
	{
		bool open = parryCounterWindow.counterOpen;
		
		Color finalCol = open ? openColor : baseCol;
		// Compares first so the colour is set only when it changes.
		if(finalCol != Imaging.GetColor(material)) Imaging.SetColor(material, open ? openColor : baseCol);
	}
}
