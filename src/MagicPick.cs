/*
 * Sets up a pickable artifact slot on the board. On Start it makes sure a collider and a silent
 * audio source exist, then Init tints a particle ring and rebuilds the SwingMD and ChargeDevice
 * helpers for the artifact type. Init also seeds the device's charge. Clicking a charged artifact
 * plays its sound, spawns the matching artifact prefab with a MagicAction that points back here,
 * and marks the slot picked; UnpickArtifact reverses this. The picked flag and ChargeDevice's
 * charge state decide when the ring emits particles.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MagicPick : MonoBehaviour
{
	/// <summary>
	/// Drives the ring colour, sound name, charge capacity, sprite value and prefab name.
	/// </summary>
	public int artType;
	public string artSound;
	public Color artColor;
	
	public GameObject colorRing;
	/// <summary>
	/// Set by PickArtifact and cleared by UnpickArtifact; while it is true, OnMouseExit leaves the
	/// ring emitting.
	/// </summary>
	public bool picked = false;
	public float percent;
	
	/// <summary>
	/// Sets only the ring tint and the sound name used by OnMouseDown. Colours repeat across types,
	/// for example types 2 and 5 are both green, so within this method only the sound name differs
	/// for every type.
	/// </summary>
	public void ArtifactInit(int arttype)
	{
		switch (arttype)
		{
		    case 0:
			artColor = Color.cyan;
			artSound = "MD1TakeSound";
			break;
		    
		    case 1:
			artColor = Color.white;
			artSound = "MD2TakeSound";
			break;
		        
		    case 2:
			artColor = Color.green;
			artSound = "MD3TakeSound";
			break;
		        
		    case 3:
			artColor = Color.yellow;
			artSound = "MD4TakeSound";
			break;
		        
		    case 4:
			artColor = Color.red;
			artSound = "MD5TakeSound";
			break;
		    
		    case 5:
			artColor = Color.green;
			artSound = "MD6TakeSound";
			break;
		        
		    case 6:
			artColor = Color.red;
			artSound = "MD7TakeSound";
			break;
		        
		    case 7:
			artColor = Color.blue;
			artSound = "MD8TakeSound";
			break;
		        
		    case 8:
			artColor = Color.yellow;
			artSound = "MD9TakeSound";
			break;
		    
		    case 9:
			artColor = Color.yellow;
			artSound = "MD10TakeSound";
			break;
		        
		    case 10:
			artColor = Color.white;
			artSound = "MD11TakeSound";
			break;
		        
		    // Type 11 and any value outside 0 to 10, negatives included, land here.
		    default:
			artColor = Color.red;
			artSound = "MD12TakeSound";
			break;
		}
	}
	
	
	/// <summary>
	/// Reuses an already assigned ring. Otherwise it polls every 0.01 s until the global store
	/// holds "ColorRing1", then clones it as a child placed 0.01 below the artifact. Emission
	/// starts off so the ring shows only on hover or pick.
	/// </summary>
	public IEnumerator ColorRingInit()
	{
	  if( !colorRing )
	  {
	   while( !GlSingleton.I().Cont("ColorRing1") )
	    yield return new WaitForSeconds(0.01f);
	   
	   colorRing = Instantiate( GlSingleton.I().GetGO("ColorRing1") ) as GameObject;
	   colorRing.transform.parent = gameObject.transform;
	   colorRing.transform.localPosition = new Vector3( 0, 0.01f * -1, 0 );
	  }
	  
	  colorRing.particleEmitter.emit = false;
	  
	  ParticleAnimator particleAnim = colorRing.GetComponent("ParticleAnimator") as ParticleAnimator;	  
	  Color[] levels = particleAnim.colorAnimation;
	  Color stLevel;
	  // Replaces each key colour with artColor but keeps that key's alpha, so a key of (1,1,1,0.5)
	  // with red becomes (1,0,0,0.5) and the fade shape survives.
	  for(int i=0; i < levels.Length; i++)
	  {
	   stLevel = levels[ i ];
	   levels[ i ] = artColor;
	   levels[ i ].a = stLevel.a;
	  }
	  
	  // The edited array is assigned back so the animator picks up the new colours.
	  particleAnim.colorAnimation = levels;
	}
	
	
	/// <summary>
	/// Tears down in a fixed order: the ring first, then the SwingMD's own Destruct coroutine,
	/// which is awaited. After that the ChargeDevice is destroyed, and this component is removed
	/// last.
	/// </summary>
	public IEnumerator Destruct()
	{
	   Destroy( colorRing );
	   
	   SwingMD swingMD = gameObject.GetComponent("SwingMD") as SwingMD;
	   if( swingMD )
	    yield return swingMD.StartCoroutine( swingMD.Destruct() );
	    
	   ChargeDevice device = gameObject.GetComponent("ChargeDevice") as ChargeDevice;
	   if( device )
	    device.Destruct();
	    	    
	   Destroy( this );

	   yield return null;
	}

	
	/// <summary>
	/// ArtifactInit must run first because ColorRingInit reads artColor. The ring coroutine is
	/// started without waiting, so it may finish after the helpers below are built. An old
	/// SwingMD's teardown is awaited before the new one is added.
	/// </summary>
	public IEnumerator Init()
	{
	  ArtifactInit( artType );
	  StartCoroutine( ColorRingInit() );
	  
	  SwingMD swingMD = gameObject.GetComponent("SwingMD") as SwingMD;
	  if( swingMD )
	    yield return swingMD.StartCoroutine( swingMD.Destruct() );
	    
	  swingMD = gameObject.AddComponent("SwingMD") as SwingMD;
	  swingMD.energyID = artType;
	      
	  ChargeDevice device = gameObject.GetComponent("ChargeDevice") as ChargeDevice;
	  if( device )
	   device.Destruct();
	               
	  device = gameObject.AddComponent("ChargeDevice") as ChargeDevice;
	  InitChargeDevice( device, artType );
	}
	
	
	/// <summary>
	/// Capacity rises by 10 for each pair of types: 0 and 1 get 50, 2 and 3 get 60, and so on up to
	/// 100 for 10 and 11. Types above 11 match no case and keep the device's existing maxCount and
	/// offsets.
	/// </summary>
	public void InitChargeDevice( ChargeDevice dev, int arttype )
	{
	     dev.energyID = arttype;
	     dev.lineOffs = 0.02f;
	     
	     switch( arttype )
	     {
	      case 0:
	      dev.maxCount = 50;
	      dev.minOffs = 0.11f * -1;
	      dev.maxOffs = 0.41f * -1;
	      break;
	      
	      case 1:
	      dev.maxCount = 50;
	      dev.minOffs = 0.11f * -1;
	      dev.maxOffs = 0.41f * -1;
	      break;
	      
	      case 2:
	      dev.maxCount = 60;
	      dev.minOffs = 0.11f * -1;
	      dev.maxOffs = 0.41f * -1;
	      break;
	      
	      case 3:
	      dev.maxCount = 60;
	      dev.minOffs = 0.11f * -1;
	      dev.maxOffs = 0.41f * -1;
	      break;
	      
	      case 4:
	      dev.maxCount = 70;
	      dev.minOffs = 0.11f * -1;
	      dev.maxOffs = 0.41f * -1;
	      break;
	      
	      case 5:
	      dev.maxCount = 70;
	      dev.minOffs = 0.11f * -1;
	      dev.maxOffs = 0.41f * -1;
	      break;
	      
	      case 6:
	      dev.maxCount = 80;
	      dev.minOffs = 0.11f * -1;
	      dev.maxOffs = 0.41f * -1;
	      break;
	      
	      case 7:
	      dev.maxCount = 80;
	      dev.minOffs = 0.11f * -1;
	      dev.maxOffs = 0.41f * -1;
	      break;
	      
	      case 8:
	      dev.maxCount = 90;
	      dev.minOffs = 0.11f * -1;
	      dev.maxOffs = 0.41f * -1;
	      break;
	      
	      case 9:
	      dev.maxCount = 90;
	      dev.minOffs = 0.11f * -1;
	      dev.maxOffs = 0.41f * -1;
	      break;
	      
	      case 10:
	      dev.maxCount = 100;
	      dev.minOffs = 0.11f * -1;
	      dev.maxOffs = 0.41f * -1;
	      break;
	      
	      case 11:
	      dev.maxCount = 100;
	      dev.minOffs = 0.11f * -1;
	      dev.maxOffs = 0.41f * -1;
	      break;
	     }
	     
	     // charge energy
	     if( GlSingleton.I().Cont("LoadPostLevel") && GlSingleton.I().GetBoolean("LoadPostLevel") )
	     {
	      // After a post-level load, the charge is read from the player's table for the current
	      // game type, keyed by the type as a string. A missing table or key keeps full capacity;
	      // for example, type 4 without a "4" entry gets 70. Without that flag, the device is told
	      // to start at maximum charge.
	      float charge = dev.maxCount;
	      string gametype = GlSingleton.I().GetString("GameType");
	      Hashtable table = GlSingleton.I().Player().GetChargeTable( gametype );
	      if( table !=  null )
	      {
	      string key = arttype.ToString();
	      if( table.Contains(key) )
	       charge = Convert.ToSingle( table[key] );	       
	      }
	      
	     Msg.Call("SetCountCharge", arttype, charge);
	     }else
	     Msg.Call("SetMaxCharge", arttype);
	}
	
	
	/// <summary>
	/// A collider is needed for the mouse callbacks below to fire.
	/// </summary>
	public void Start()
	{
	   MeshCollider el_collider = gameObject.GetComponent("MeshCollider") as MeshCollider;
	   if( !el_collider )
	    el_collider = gameObject.AddComponent("MeshCollider") as MeshCollider;
	
	  AudioSource source;

	   source = gameObject.GetComponent("AudioSource") as AudioSource;
	   if( !source )
	    source = gameObject.AddComponent("AudioSource") as AudioSource;
	    
	  gameObject.audio.playOnAwake = false;
	  
	  
	  StartCoroutine( Init() );
	}
	
	
	/// <summary>
	/// Swaps the sprite through GraphicUtils using the fixed value 45 and switches the swing off
	/// for this type.
	/// </summary>
	public void PickArtifact()
	{
	    picked = true;
	    GraphicUtils gutils = GlSingleton.I().Get("GraphicUtils") as GraphicUtils;
	    gutils.SetSpriteAtlas( gameObject, 8, 8, 45, false );
	    
	    Msg.Call("SwingOff", artType);
	}
	
	
	/// <summary>
	/// Restores the per-type sprite value 33 + artType, so type 2 gives 35. The swing turns back on
	/// only if this type is still charged.
	/// </summary>
	public void UnpickArtifact()
	{
	    picked = false;
	    if( colorRing )
	     colorRing.particleEmitter.emit = false;
	    	        
	    GraphicUtils gutils = GlSingleton.I().Get("GraphicUtils") as GraphicUtils;
	    gutils.SetSpriteAtlas( gameObject, 8, 8, 33 + artType, false );
	    
	   if( ChargeDevice.GetChargeState(artType) )
	    Msg.Call("SwingOn", artType);
	}
	
	
	/// <summary>
	/// Acts only for a charged type. The prefab path uses artType + 1, so type 0 loads
	/// Artifact1_prefab. The clone is placed 0.2 further toward negative z and gets the type and a
	/// back reference to this picker before the slot is marked picked.
	/// </summary>
	public void OnMouseDown() {
	    if( ChargeDevice.GetChargeState(artType) )
	    {

	      // take sound
	      if( artSound != string.Empty )
	      {
	       SoundUtils sutils = GlSingleton.I().Get("SoundUtils") as SoundUtils;
	       sutils.PlaySound( gameObject, artSound );
	      }
	      
	      // gems artifacts instantiate
	      Material mtr = GlSingleton.I().Get("ArtifactMaterial") as Material;
	      string path = "Element/Artifact"+ (artType+1) +"_prefab";
	      GameObject prefab = Instantiate( Resources.Load(path) ) as GameObject;
	      prefab.transform.position = gameObject.transform.position;
	      Vector3 prefabPos = prefab.transform.position;
	      prefabPos.z -= 0.2f;
	      prefab.transform.position = prefabPos;
	      MagicAction mag = prefab.AddComponent("MagicAction") as MagicAction;
	      mag.artType = artType;
	      mag.picker =  this;
	      
	      PickArtifact();
	    }
	}
	
	/// <summary>
	/// Hovering shows the ring only for a charged type.
	/// </summary>
	public void OnMouseEnter()
	{
	    if( colorRing && ChargeDevice.GetChargeState(artType) )
	     colorRing.particleEmitter.emit = true;
	}
	
	
	
	public void OnMouseExit() {
	    if( colorRing && !picked)
	     colorRing.particleEmitter.emit = false;
	}
	
	
	
	public void Main()
	{
	}
}
