/*
 * Declares callback interfaces for dice, UI actions and a map runner, plus a persistent singleton
 * component that holds sound, music and screen flags, the chosen level and the per-slot player
 * setup. The `me` accessor creates the holder object the first time it is read, and Awake keeps
 * that object alive across scene loads. Three static initializers walk a map's anchor objects,
 * read each anchor's number from the end of its object name, and use a per-map switch to give
 * listed numbers a cell action and, for directional actions, a jump index. Player-slot data lives
 * in three parallel four-entry arrays.
 */
using UnityEngine;

/// <summary>
/// Dice callbacks; diceCompleteMove reports a dice by name together with an integer side.
/// </summary>
public interface IDiceDelegate
{
    void OnDiceDown(GameObject dice);
    void OnDiceUp(GameObject dice);
    void diceCompleteMove(string diceName, int side);
    void diceHitBoard();
}

/// <summary>
/// Both the action and its value arrive as strings, so any parsing of the value is left to the
/// implementer.
/// </summary>
public interface IUIActionDelegate
{
    void processActionWithValue(string action, string actionValue);
}

/// <summary>
/// diceCompleteMove has the same signature as the one in IDiceDelegate, so a class implementing
/// both interfaces satisfies both with a single method.
/// </summary>
public interface IMapRunner
{
    void dropDices();
    void diceCompleteMove(string diceName, int side);
} 

public class SharedModel: MonoBehaviour
{
    /// <summary>
    /// Assigned only inside the `me` getter, so a SharedModel placed in a scene some other way is
    /// not what `me` returns.
    /// </summary>
    private static SharedModel _me;
    
    public static readonly string DICE0 = "dice0";
    public static readonly string DICE1 = "dice1";
    public static readonly string PLAYER_CHIP_NAME = "playerChip";
    public static readonly string PLAYER_CHIP_SHADOW_NAME = "playerChipShadow";
    /// <summary>
    /// Prefix stripped from anchor object names by the map initializers; its length of 6 is where
    /// the numeric suffix begins.
    /// </summary>
    public static readonly string MAP_ANCHOR_NAME = "anchor";
    /// <summary>
    /// One offset per player slot, in the same slot order as playersType and playerChipColors: slot
    /// 0 is (-1, 1), slot 1 (1, 1), slot 2 (-1, -1), slot 3 (1, -1).
    /// </summary>
    public static readonly Vector2[] playerChipsShift = new Vector2[] {new Vector2(-1f, 1f), new Vector2(1f, 1f), new Vector2(-1f, -1f), new Vector2(1f, -1f)};
    
    /// <summary>
    /// Red, yellow, green and a light blue for slots 0 to 3; unlike the other static members this
    /// array is not readonly, so it can be replaced at runtime.
    /// </summary>
    public static Color[] playerChipColors = new Color[] {new Color(1f, 0f, 0f), new Color(1f, 1f, 0f), new Color(0f, 1f, 0f), new Color(0.3f, 0.3f, 1f)};
        
    public static SharedModel me
    {
        get
        {
            // Unity's overloaded equality makes this true both before first use and after the
            // holder has been destroyed, in which case a fresh holder is created and the previous
            // flag and player values are lost.
            if (_me == null)
            {
                GameObject holder = new GameObject();
                holder.name = "SharedModel";
                // Adds the component by type name and casts with `as`; Unity runs Awake during
                // AddComponent, so DontDestroyOnLoad is applied before the instance is returned.
                _me = holder.AddComponent("SharedModel") as SharedModel;
            }
            
            return _me;
        }
    }
    
    void Awake() {
        // Passing the component keeps its whole GameObject alive when scenes change, which is what
        // lets the settings below persist between scenes.
        DontDestroyOnLoad(this);
    }
    
    
    private bool _isSoundPlaying = true;
    /// <summary>
    /// A plain stored flag that defaults to on; setting it does not itself start or stop any audio.
    /// </summary>
    public bool isSoundPlaying
    {
        get { return _isSoundPlaying; }
        set {
            _isSoundPlaying = value;  
        }
    }

    private bool _isMusicPlaying = true;
    /// <summary>
    /// A stored flag that defaults to on; nothing here reacts when it changes.
    /// </summary>
    public bool isMusicPlaying
    {
        get { return _isMusicPlaying; }
        set {
            _isMusicPlaying = value;  
        }
    }

    private bool _isFullScreen = false;

    /// <summary>
    /// Defaults to off; the setter only records the value and does not switch the display mode.
    /// </summary>
    public bool isFullScreen
    {
        get { return _isFullScreen; }
        set
        {
            _isFullScreen = value;   
        }
    }    
    
    /// <summary>
    /// NO_LEVEL (-1) marks that no level has been chosen; the three real levels are 0, 1 and 2.
    /// </summary>
    public enum GameLevel {NO_LEVEL = -1, PO_STRANE = 0, VOKRUG_SVETA = 1, V_KOSMOSE = 2}
    public GameLevel selectedLevel = GameLevel.NO_LEVEL;
    
    /// <summary>
    /// NO_PLAYER, and any other value that is neither MAN nor PC (for example an out-of-range
    /// cast), yields "noplayer".
    /// </summary>
    public string playerType2String(PlayerType type) {
        if (type == PlayerType.MAN) {
            return "man";
        } else if (type == PlayerType.PC) {
            return "pc";
        } else {
            return "noplayer";
        }
    }
    
    /// <summary>
    /// NO_PLAYER is 0, so a PlayerType left at its default value reads as an empty slot.
    /// </summary>
    public enum PlayerType {NO_PLAYER = 0, MAN = 1, PC = 2};
    /// <summary>
    /// Four slots by default: slot 0 human, slot 1 computer, slots 2 and 3 empty.
    /// </summary>
    public PlayerType[] playersType = new PlayerType[] {PlayerType.MAN, PlayerType.PC, PlayerType.NO_PLAYER, PlayerType.NO_PLAYER};
    
    /// <summary>
    /// Off by default; nothing in this class reads it.
    /// </summary>
    public bool cameraControlEnable = false;
    
    /// <summary>
    /// Every object passed in must carry an AnchorController, because ac is dereferenced at once
    /// without a null check.
    /// </summary>
    public static void initializeTravelMapAnchors(GameObject[] list) {
        foreach (GameObject anchor in list) {
            AnchorController ac = anchor.GetComponent<AnchorController>();
            // A component's name is its GameObject's name, so the anchor number comes from the
            // scene object's name.
            string name = ac.name;

	        // Takes everything after the first six characters: "anchor17" gives Substring(6, 2) =
	        // "17", so index 17. A name shorter than six characters makes the length negative and
	        // throws, and a non-numeric suffix makes int.Parse throw, which stops the loop partway
	        // through.
	        ac.index = int.Parse(name.Substring(MAP_ANCHOR_NAME.Length, name.Length - MAP_ANCHOR_NAME.Length));

	        // Numbers with no case keep whatever cellAction and jumpIndex the AnchorController
	        // already has; nothing is reset first. Each directional action is paired with a
	        // jumpIndex naming another anchor number, while Stop, AdditionalMove and GameEnd set
	        // no jumpIndex.
	        switch (ac.index) {
	        case 2: ac.cellAction = CellActions.ActionStop; break;             
        
	        case 4: ac.cellAction = CellActions.ActionUp1;  ac.jumpIndex = 11; break;             
	        case 5: ac.cellAction = CellActions.ActionStop; break;       
	        
	        case 6: ac.cellAction = CellActions.ActionUp1;  ac.jumpIndex = 9; break;                       
	        case 7: ac.cellAction = CellActions.ActionStop; break;             
	        
	        case 8: ac.cellAction = CellActions.ActionLeft1;  ac.jumpIndex = 9; break;                       
	        case 10: ac.cellAction = CellActions.ActionStop; break;             
	        
	        case 11: ac.cellAction = CellActions.ActionAdditionalMove; break;             
	        case 12: ac.cellAction = CellActions.ActionStop; break;             
        
	        case 14: ac.cellAction = CellActions.ActionStop; break;             
	        case 15: ac.cellAction = CellActions.ActionUp1; ac.jumpIndex = 16; break;                                   
	        
	        case 18: ac.cellAction = CellActions.ActionRight4;  ac.jumpIndex = 22; break;                       
	        case 19: ac.cellAction = CellActions.ActionAdditionalMove; break;             
	        case 20: ac.cellAction = CellActions.ActionStop; break;    
	         
	        case 21: ac.cellAction = CellActions.ActionRight1;  ac.jumpIndex = 22; break;                       
	        case 23: ac.cellAction = CellActions.ActionStop; break;             

	        case 24: ac.cellAction = CellActions.ActionUp1; ac.jumpIndex = 27; break;                       
	        // The one Fail cell on this map, and it explicitly sets jumpIndex to 0.
	        case 25: ac.cellAction = CellActions.ActionFail; ac.jumpIndex = 0; break;             
        
	        case 26: ac.cellAction = CellActions.ActionLeft1; ac.jumpIndex = 27; break;
	         
	        case 28: ac.cellAction = CellActions.ActionUp2; ac.jumpIndex = 48; break;                       
	        case 30: ac.cellAction = CellActions.ActionStop; break;             

	        case 31: ac.cellAction = CellActions.ActionStop; break;
	        
	        case 32: ac.cellAction = CellActions.ActionLeft2; ac.jumpIndex = 34; break;                       
	        case 33: ac.cellAction = CellActions.ActionUp2; ac.jumpIndex = 53; break;
	        
	        case 35: ac.cellAction = CellActions.ActionStop; break;             
	        case 36: ac.cellAction = CellActions.ActionRight1; ac.jumpIndex = 37; break;                       
	        case 38: ac.cellAction = CellActions.ActionStop; break;             
	        
	        case 39: ac.cellAction = CellActions.ActionRight2; ac.jumpIndex = 41; break;                       
	        case 40: ac.cellAction = CellActions.ActionUp4; ac.jumpIndex = 80; break;                                   
	        
	        case 42: ac.cellAction = CellActions.ActionStop; break;             
	        case 43: ac.cellAction = CellActions.ActionUp1; ac.jumpIndex = 48; break;                                   
	        
	        case 44: ac.cellAction = CellActions.ActionAdditionalMove; break;   
	        case 46: ac.cellAction = CellActions.ActionStop; break;                   
	        
	        case 47: ac.cellAction = CellActions.ActionStop; break;                   
	        
	        case 50: ac.cellAction = CellActions.ActionLeft2; ac.jumpIndex = 52; break;                       
	        case 54: ac.cellAction = CellActions.ActionDown1; ac.jumpIndex = 37; break;                                   
	        case 55: ac.cellAction = CellActions.ActionAdditionalMove; break;   
	        case 56: ac.cellAction = CellActions.ActionStop; break;             

	        case 58: ac.cellAction = CellActions.ActionAdditionalMove; break;             
	        case 59: ac.cellAction = CellActions.ActionDown1; ac.jumpIndex = 52; break;                       
	        
	        case 60: ac.cellAction = CellActions.ActionRight3; ac.jumpIndex = 63; break;                       
	        case 61: ac.cellAction = CellActions.ActionStop; break;             

	        case 62: ac.cellAction = CellActions.ActionDown1; ac.jumpIndex = 49; break;                       
	        case 64: ac.cellAction = CellActions.ActionDown3; ac.jumpIndex = 27; break;             
	        
	        case 66: ac.cellAction = CellActions.ActionAdditionalMove; break;             

	        case 67: ac.cellAction = CellActions.ActionLeft2; ac.jumpIndex = 69; break;                                 
	        
	        case 70: ac.cellAction = CellActions.ActionLeft2; ac.jumpIndex = 72; break;                       
	        case 71: ac.cellAction = CellActions.ActionRight2; ac.jumpIndex = 69; break;             
	        
	        case 73: ac.cellAction = CellActions.ActionAdditionalMove; break;             
	        
	        case 74: ac.cellAction = CellActions.ActionDown1; ac.jumpIndex = 57; break;                   
	        case 75: ac.cellAction = CellActions.ActionStop; break;             

	        case 76: ac.cellAction = CellActions.ActionRight3; ac.jumpIndex = 79; break;                       
	        case 77: ac.cellAction = CellActions.ActionDown2; ac.jumpIndex = 57; break;                   
	        
	        case 78: ac.cellAction = CellActions.ActionRight2; ac.jumpIndex = 80; break;
	        
	        case 81: ac.cellAction = CellActions.ActionLeft2; ac.jumpIndex = 79; break;
	        case 83: ac.cellAction = CellActions.ActionDown3; ac.jumpIndex = 48; break;   

	        case 85: ac.cellAction = CellActions.ActionStop; break;             

	        case 87: ac.cellAction = CellActions.ActionDown1; ac.jumpIndex = 84; break;                       
	        case 89: ac.cellAction = CellActions.ActionDown2; ac.jumpIndex = 69; break;                       

	        case 91: ac.cellAction = CellActions.ActionStop; break;
	        case 92: ac.cellAction = CellActions.ActionDown1; ac.jumpIndex = 79; break;             
	        
	        // Highest number handled on this map; anchors numbered above 93 keep their existing
	        // values.
	        case 93: ac.cellAction = CellActions.ActionGameEnd; break;
	        }
		}
    }
    
    /// <summary>
    /// Same name parsing and failure cases as the travel map; only the switch table differs.
    /// </summary>
    public static void initializeWorldMapAnchors(GameObject[] list) {
        foreach (GameObject anchor in list) {
            AnchorController ac = anchor.GetComponent<AnchorController>();
            string name = ac.name;

	        ac.index = int.Parse(name.Substring(MAP_ANCHOR_NAME.Length, name.Length - MAP_ANCHOR_NAME.Length));

	        // Case order does not matter in a C# switch, so the unsorted cases below behave the
	        // same as sorted ones.
	        switch (ac.index) {
	        // The jump target 666 is itself a case further down, where anchor 666 is a Fail cell
	        // with jumpIndex 0; that case only takes effect if an object named "anchor666" is in
	        // the list.
	        case 21: ac.cellAction = CellActions.ActionUp1; ac.jumpIndex = 666; break;
	        
	        case 23: ac.cellAction = CellActions.ActionStop; break;     
	        
	        case 24: ac.cellAction = CellActions.ActionDown1; ac.jumpIndex = 52; break;     
	        
	        case 27: ac.cellAction = CellActions.ActionDown1; ac.jumpIndex = 17; break;   
	        
	        case 47: ac.cellAction = CellActions.ActionDown1; ac.jumpIndex = 61; break;   
	        
	        case 48: ac.cellAction = CellActions.ActionLeft1; ac.jumpIndex = 41; break;
	        
	        case 51: ac.cellAction = CellActions.ActionAdditionalMove; break;
	        
	        case 68: ac.cellAction = CellActions.ActionLeft2; ac.jumpIndex = 55; break;
	        
	        case 70: ac.cellAction = CellActions.ActionUp1; ac.jumpIndex = 80; break;
	        
	        case 71: ac.cellAction = CellActions.ActionLeft2; ac.jumpIndex = 62; break;
	        
	        case 107: ac.cellAction = CellActions.ActionDown1; ac.jumpIndex = 37; break;
	        
	        case 109: ac.cellAction = CellActions.ActionAdditionalMove; break;
       
	        case     7: ac.cellAction = CellActions.ActionAdditionalMove; break;
	        case    14: ac.cellAction = CellActions.ActionAdditionalMove; break;       
	        case   666: ac.cellAction = CellActions.ActionFail; ac.jumpIndex = 0;        break;       
	        case    31: ac.cellAction = CellActions.ActionAdditionalMove; break;             
	        case    58: ac.cellAction = CellActions.ActionAdditionalMove; break;             
	        case    77: ac.cellAction = CellActions.ActionAdditionalMove; break;             
	        case    91: ac.cellAction = CellActions.ActionUp1; ac.jumpIndex = 99; break;                          
	        case    95: ac.cellAction = CellActions.ActionAdditionalMove;  break;             
	        case   100: ac.cellAction = CellActions.ActionDown1; ac.jumpIndex = 46; break;
	        case   113: ac.cellAction = CellActions.ActionAdditionalMove; break;
	        // Highest ordinary cell number handled on this map.
	        case   120: ac.cellAction = CellActions.ActionGameEnd; break;             
	        }
		}
    }   
    
    /// <summary>
    /// Same parsing and failure cases as the other two initializers, with the table for the third
    /// map.
    /// </summary>
    public static void initializeSpaceMapAnchors(GameObject[] list) {
        foreach (GameObject anchor in list) {
            AnchorController ac = anchor.GetComponent<AnchorController>();
            string name = ac.name;

	        // For example "anchor9" gives Substring(6, 1) = "9", so index 9.
	        ac.index = int.Parse(name.Substring(MAP_ANCHOR_NAME.Length, name.Length - MAP_ANCHOR_NAME.Length));

	        switch (ac.index) {
	        case 2: ac.cellAction = CellActions.ActionStop; break;
	        // Literals such as 05 and 09 are ordinary decimal integers in C#; the leading zero has
	        // no effect, so this is jumpIndex 5.
	        case 3: ac.cellAction = CellActions.ActionRight2; ac.jumpIndex = 05; break;
	        
	        case 4: ac.cellAction = CellActions.ActionUp1; ac.jumpIndex = 09; break;
	        case 6: ac.cellAction = CellActions.ActionUp3; ac.jumpIndex = 27; break;
	        
	        case 8: ac.cellAction = CellActions.ActionStop; break;             
	        case 9: ac.cellAction = CellActions.ActionAdditionalMove; break;             
	        
	        case 11: ac.cellAction = CellActions.ActionStop; break;             
	        // Unlike the Fail cells on the other two maps, this case sets no jumpIndex, so anchor
	        // 12 keeps its prior jumpIndex value.
	        case 12: ac.cellAction = CellActions.ActionFail; break;             
	        
	        case 13: ac.cellAction = CellActions.ActionUp1;  ac.jumpIndex = 14; break;                       
	        
	        case 16: ac.cellAction = CellActions.ActionRight2;  ac.jumpIndex = 18; break;                       
	        
	        case 19: ac.cellAction = CellActions.ActionRight1;  ac.jumpIndex = 20; break;                       
	        
	        case 21: ac.cellAction = CellActions.ActionStop; break;             
	        case 23: ac.cellAction = CellActions.ActionStop; break;             
	        
	        case 24: ac.cellAction = CellActions.ActionAdditionalMove; break;             
	        case 26: ac.cellAction = CellActions.ActionUp1; ac.jumpIndex = 46; break;             
	        case 28: ac.cellAction = CellActions.ActionStop; break;             
	        case 29: ac.cellAction = CellActions.ActionStop; break;             
	        
	        case 30: ac.cellAction = CellActions.ActionLeft3; ac.jumpIndex = 33; break;
	        case 31: ac.cellAction = CellActions.ActionUp1; ac.jumpIndex = 36; break;
	        
	        case 32: ac.cellAction = CellActions.ActionStop; break;             
	        case 34: ac.cellAction = CellActions.ActionRight1;  ac.jumpIndex = 35; break;                       
	        case 37: ac.cellAction = CellActions.ActionRight1;  ac.jumpIndex = 38; break;                       
	        case 39: ac.cellAction = CellActions.ActionStop; break;             
	        
	        case 40: ac.cellAction = CellActions.ActionRight1;  ac.jumpIndex = 43; break;                       
	        case 41: ac.cellAction = CellActions.ActionUp1;  ac.jumpIndex = 46; break;                       
	        
	        case 43: ac.cellAction = CellActions.ActionAdditionalMove;  break;             
	        
	        case 44: ac.cellAction = CellActions.ActionStop; break;             
	        case 45: ac.cellAction = CellActions.ActionStop; break;             
	        
	        case 49: ac.cellAction = CellActions.ActionStop; break;             
	        
	        case 51: ac.cellAction = CellActions.ActionDown1;  ac.jumpIndex = 36; break;                       
	        case 53: ac.cellAction = CellActions.ActionUp1;  ac.jumpIndex = 54; break;                       
	        
	        case 56: ac.cellAction = CellActions.ActionAdditionalMove; break;             
	        // Several cells on this map (57, 70, 77 and 90) all share jumpIndex 10.
	        case 57: ac.cellAction = CellActions.ActionDown1; ac.jumpIndex = 10; break;             
	        
	        case 58: ac.cellAction = CellActions.ActionStop; break;             
	        case 59: ac.cellAction = CellActions.ActionStop; break;             
	        
	        case 60: ac.cellAction = CellActions.ActionDown1;  ac.jumpIndex = 47; break;                       
	        case 61: ac.cellAction = CellActions.ActionRight2;  ac.jumpIndex = 63; break;                       
	        
	        case 64: ac.cellAction = CellActions.ActionLeft3;  ac.jumpIndex = 67; break;                       
	        case 65: ac.cellAction = CellActions.ActionLeft2;  ac.jumpIndex = 67; break;                       
	        case 66: ac.cellAction = CellActions.ActionDown1;  ac.jumpIndex = 46; break;                       
	        
	        case 68: ac.cellAction = CellActions.ActionStop; break;             
	        case 69: ac.cellAction = CellActions.ActionRight2;  ac.jumpIndex = 67; break;                       
	        
	        case 70: ac.cellAction = CellActions.ActionDown1;  ac.jumpIndex = 10; break;                       
	        case 72: ac.cellAction = CellActions.ActionDown1;  ac.jumpIndex = 55; break;                       
	        
	        case 73: ac.cellAction = CellActions.ActionStop; break;             
	        
	        case 74: ac.cellAction = CellActions.ActionRight4;  ac.jumpIndex = 78; break;                       
	        case 75: ac.cellAction = CellActions.ActionDown2;  ac.jumpIndex = 55; break;                       
	        case 76: ac.cellAction = CellActions.ActionRight2;  ac.jumpIndex = 78; break;                       
	        case 77: ac.cellAction = CellActions.ActionDown1;  ac.jumpIndex = 10; break;                       
	        
	        case 79: ac.cellAction = CellActions.ActionLeft1;  ac.jumpIndex = 78; break;                       
	        case 82: ac.cellAction = CellActions.ActionAdditionalMove; break;             
	        
	        case 83: ac.cellAction = CellActions.ActionUp1;  ac.jumpIndex = 84; break;                       
	        case 84: ac.cellAction = CellActions.ActionAdditionalMove; break;             
	        
	        case 86: ac.cellAction = CellActions.ActionLeft1;  ac.jumpIndex = 87; break;                       
	        case 88: ac.cellAction = CellActions.ActionDown1;  ac.jumpIndex = 48; break;                       
	        case 90: ac.cellAction = CellActions.ActionDown1;  ac.jumpIndex = 10; break;                       
	        case 91: ac.cellAction = CellActions.ActionLeft1;  ac.jumpIndex = 93; break;           
	        
	        // Highest number handled on this map; anchors numbered above 93 keep their existing
	        // values.
	        case 93: ac.cellAction = CellActions.ActionGameEnd; break;             
	        }
		}
    }    
    
    /// <summary>
    /// Values 1 to 20 come in blocks of five in the order Up, Right, Down, Left, so for those
    /// values (value - 1) / 5 gives the direction block and (value - 1) % 5 + 1 gives the step
    /// count; ActionLeft2 = 17 gives 16 / 5 = 3 (Left) and 16 % 5 + 1 = 2. ActionEmpty is 0, so it
    /// is the default, and the special actions sit at 50 and above, outside the directional range.
    /// </summary>
    public enum CellActions {
        ActionEmpty = 0, 
        ActionUp1 = 1, ActionUp2 = 2, ActionUp3 = 3, ActionUp4 = 4, ActionUp5 = 5, 
        ActionRight1 = 6, ActionRight2 = 7, ActionRight3 = 8, ActionRight4 = 9, ActionRight5 = 10, 
        ActionDown1 = 11, ActionDown2 = 12, ActionDown3 = 13, ActionDown4 = 14, ActionDown5 = 15, 
        ActionLeft1 = 16, ActionLeft2 = 17, ActionLeft3 = 18, ActionLeft4 = 19, ActionLeft5 = 20, 
        ActionStop = 50, ActionFail = 51, ActionAdditionalMove = 55, ActionGameEnd = 66
    }
}
