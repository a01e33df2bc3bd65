/*
 * Holds inspector-set references to the player, cameras, level manager, UI panels and data
 * holders. LevelManager reaches its data tables, toasts and cameras through
 * Core.GameManager.ObjectManager.
 */
using UnityEngine;
 
public class ObjectManager : MonoBehaviour
{  
    public Actor_Player Player;
    public Actor_Camera_Parent Cameras;    
    /// <summary>
    /// GetBonus and GetPossibleEnemies read MoveLevelYMultiplier through this field, not through
    /// their own instance.
    /// </summary>
    public LevelManager LevelManager;    
    public UI_Hud HUD;
    public UI_Menu Menu;    
    public UI_Toast Toast;
    public UI_TopBar TopBar;
    public UI_Results Results;
    public UI_Education Education;
    public UI_Splash Splash;
    public DataHolder_Shop DataHolderShop;
    public DataHolder_Platform DataHolderPlatform;
    public DataHolder_Tile DataHolderTile;
    public DataHolder_Color DataHolderColor;
    public DataHolder_Pickup DataHolderPickup;
    public DataHolder_Enemy DataHolderEnemy;
    public DataHolder_POI DataHolderPOI;
    public DataHolder_Powerups DataHolderPowerups;
    public DataHolder_Animation DataHolderAnimation;
    public DataHolder_Monkey DataHolderMonkey;
    public DataHolder_Gem DataHolderGem;
    public DataHolder_Region DataHolderRegion;
}
