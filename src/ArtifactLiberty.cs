/*
 * Watches this component's block and, once the "StartArtifactLiberty" message has arrived,
 * releases it on the first frame that every condition allows. Update calls CheckLiberty, which
 * refuses while decision buttons or a tip are shown, the game or the GamePlay menu is inactive, or
 * the level is frozen during rebuild. It also refuses if the block has exploded, if it or a
 * same-element neighbour lies under a weighted "add" element, or if its position is in
 * defElements. DoLiberty then marks the block exploded, draws the explosion and collapse, moves
 * the sprite and text to z -1, and creates the block's add element in its place.
 */
using UnityEngine;
using System.Linq;

[System.Serializable]
public class ArtifactLiberty : MonoBehaviour {

	public BlockInGame big;
	/// <summary>
	/// All eight neighbours of big.pos, sides and diagonals, which CheckLiberty scans.
	/// </summary>
	public Vector2[] mayPosition ={ new Vector2( 1, 0 ), new Vector2( 1, -1 ), new Vector2( 0, -1 ), 
	new Vector2( -1, -1 ), new Vector2( -1, 0 ), new Vector2( -1, 1 ), new Vector2(  0, 1 ), new Vector2(  1, 1 )
	};
	
	/// <summary>
	/// Stays false until the message arrives, so Update does nothing before then.
	/// </summary>
	private bool iCheckLiberty=false;

	public void OnEnable() 
    {
       Msg.AddListener("StartArtifactLiberty", StartArtifactLiberty);
    }
    public void OnDisable() 
    {
	   Msg.RemoveListener("StartArtifactLiberty", StartArtifactLiberty);
    }	
	
	public void Start()
	{	
	
	big=gameObject.GetComponent("BlockInGame") as BlockInGame;

	}
    
    public void StartArtifactLiberty()
    {
       iCheckLiberty=true;	
    }

	public void Update () 
	{
	if(CheckLiberty()) DoLiberty();	
	}
	
	
	public bool CheckLiberty() // <-- проверка освобождения
	{
		if(!iCheckLiberty) return false;// вызвали проверку в старте
		if(GlSingleton.I().GetBoolean("ButtonsBusy")) return false;// кнопки принятия решений по паузам активны
        if(GlSingleton.I().Cont("ShowingTips") && GlSingleton.I().GetBoolean("ShowingTips")) return false;//уже показан худ совет
		if(!GlSingleton.I().GetGA().gameMode) return false; // игра остановлена

        MenuManager mm;
        mm=GlSingleton.I().Get("MenuManager")as MenuManager;
		if(!mm.CheckActiveMain("GamePlay")) return false; // меню закрыто
		
		if(GlSingleton.I().GetBoolean("IceOnLoad") ) return false; //заморозка во время отстройки		
		if(big.iExplode) return false; // взорван			
		
		Element elem=null;
		elem=big.currentlayer.GetElement(big.pos,"add");
		if(elem!=null && elem.elweight!=0)return false;// вкопан, то нет
		
		Element elemaround=null;
		Vector2 vn;
		for (var i = 0; i < mayPosition.Length ; ++i  )
		{
			vn=mayPosition[i];
			elemaround=big.currentlayer.GetElement( big.pos+vn , "");

			// Only neighbours holding this same element are tested; a weighted "add" element on
			// any of them blocks release.
			if( big.el==elemaround)
			{
				elem=big.currentlayer.GetElement( big.pos+vn ,"add");
				if(elem!=null && elem.elweight!=0)return false;		
			}
		}
		
	    if((big.currentlayer as LayerBlocks).defElements.ContainsKey(big.pos)) return false; // заперт на месте		


	    return true;	
		
	}
	

	
	public void DoLiberty()
	{
	 // Set first so that CheckLiberty fails from the next frame on, which makes this run once.
	 big.iExplode=true;
	 
      big.currentlayer.DrawElementForExplode(big.pos,big.el.elweight,0);
      big.currentlayer.CollapseInc(big.el.elweight);
      
      if(big.el.elsprite) 
      {
	  Vector3 itemp=big.el.elsprite.transform.position;
	  int itempz=-1;
      itemp.z=itempz;
      big.el.elsprite.transform.position=itemp;
	  }
	  
	  if(big.el.eltext) 
      {
	  Vector3 itemp=big.el.eltext.transform.position;
      int itempz=-1;
      itemp.z=itempz;
      big.el.eltext.transform.position=itemp;
	  }


	  GlSingleton.I().GetGA().CreateElement((LayerBody)big.currentlayer, big.pos, big.el.eladdkey,0);
	}
	
	
	
    public void Main(){}

}
