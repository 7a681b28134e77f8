/*
 * Runs one level of a board race game for up to four players: it reads the board's anchor objects,
 * plays a 3-2-1 countdown, spawns a chip for each seated player and two dice, then loops turns
 * until a chip stops on a game-end cell. _currLvlPhase is the state shared by all steps; Update,
 * the dice callbacks and diceCompleteMove each act only in their own phase. A turn runs
 * prepareMoveNextPlayer, moveNextPlayer, the dice throw (dragged by a MAN player, random
 * otherwise), diceCompleteMove, movePlayerChip and checkCellWherePlayerChipStopped. That check
 * either jumps the chip and checks again, shows a banner whose completion calls setNextCurrPlayer,
 * or ends the game. Most steps are chained through HOTween OnComplete callbacks, so the order
 * follows animation completion rather than direct calls.
 */
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Dice controllers and GButtons are given this object as their d, so dice events and button
/// presses come back into the public methods below.
/// </summary>
public class Level1Controller : MonoBehaviour, IDiceDelegate, IUIActionDelegate
{
	/// <summary>
	/// Turn state machine. The normal cycle is PREPARE_MOVE_NEXT_PLAYER, then
	/// READY_FOR_PLAYER_DROP_DICES and PLAYER_MOVE_DICES for a MAN player, then DICES_DROPPED, then
	/// back to PREPARE_MOVE_NEXT_PLAYER, ending at PLAYER_WINNED.
	/// </summary>
	private enum LevelPhase
	{
		START_LEVEL				= 0,
		LEVEL_COUNTDOWN			= 1,
		START_GAME				= 2,
		PREPARE_MOVE_NEXT_PLAYER = 3,
		READY_FOR_PLAYER_DROP_DICES	= 4,
		PLAYER_MOVE_DICES		= 5,
		DICES_DROPPED			= 6,
		PLAYER_WINNED			= 7
	}
	
	/// <summary>
	/// Gates input. Dice callbacks and Update check this before acting, so events that arrive in
	/// the wrong phase are ignored.
	/// </summary>
	private LevelPhase _currLvlPhase;
	
	public int levelNumber = 1;
	
	private readonly float CHIP_HSHIFT1 = 0.4f; // равнение фишки относительно центра клеточки
	private readonly float CHIP_VSHIFT1 = 0.25f;// равнение фишки относительно центра клеточки
	
	private readonly float CHIP_HSHIFT2 = 0.25f; // равнение фишки относительно центра клеточки
	private readonly float CHIP_VSHIFT2 = 0.25f;// равнение фишки относительно центра клеточки
	
	private readonly float CHIP_HSHIFT3 = 0.4f; // равнение фишки относительно центра клеточки
	private readonly float CHIP_VSHIFT3 = 0.25f;// равнение фишки относительно центра клеточки
	
	
	/// <summary>
	/// How far the dice total would carry the chip past the finish cell, clamped at 0. It is kept
	/// as a field because onPlayerChipMovingAnimationComplete needs it again after the animation
	/// ends.
	/// </summary>
	private int _fixDiceValues;
	
	/// <summary>
	/// Face value reported for each die. A value of 0 means that die has not reported yet this
	/// throw, and movePlayerChip waits until both are above 0.
	/// </summary>
	private int _dice0Value;
	private int _dice1Value;
	/// <summary>
	/// Index of the last cell. A move is cut short so the chip stops exactly on this cell.
	/// </summary>
	private int _levelFinishCellIndex;
	
	/// <summary>
	/// Lowest height allowed for the drag plane in OnDiceDown, so the dice never drop below this
	/// while being dragged.
	/// </summary>
	private readonly float MINIMUM_DICE_Y_POSITION = 0.5f;
	/// <summary>
	/// The drag plane is placed this far below the camera's height.
	/// </summary>
	private readonly float DICES_SHIFT_FROM_CAMERA = 4.0f;
	
	private MusicPlayerController	musicPlayer;
	private SoundPlayerController	soundPlayer;

	/// <summary>
	/// Size of players and the modulus used to cycle turns in setNextCurrPlayer.
	/// </summary>
	private int playersAmount; 
	/// <summary>
	/// Slot in players of the player whose turn it is. It starts at 0, which matches currPlayer =
	/// players[0] in startGame.
	/// </summary>
	private int currPlayerIndex; 
	private PlayerVO currPlayer; 
	/// <summary>
	/// Filled from slot 0 up with seated players only; later slots stay null.
	/// </summary>
	private PlayerVO[] players;
	
	private GameObject start_game_1;
	private GameObject start_game_2;
	private GameObject start_game_3;
	private GameObject start_game;
	
	private GameObject msg_move_red_player;
	private GameObject msg_move_yellow_player;
	private GameObject msg_move_green_player;
	private GameObject msg_move_blue_player;
	
	private GameObject bonus_dop;
	private GameObject bonus_up;
	private GameObject bonus_left;
	private GameObject bonus_right;
	private GameObject bonus_down;
	private GameObject bonus_start;
	private GameObject bonus_stop;
	
	private GameObject bonus_win_red;
	private GameObject bonus_win_yellow;
	private GameObject bonus_win_green;
	private GameObject bonus_win_blue;

	private GameObject msg_drop_dices;
	
	private GameObject dice0;
	private GameObject dice1;
	/// <summary>
	/// Collider that the mouse ray hits while dice are dragged. It is raised under the camera in
	/// OnDiceDown and sent up to y 40 in OnDiceUp.
	/// </summary>
	GameObject dice_tracking_plane;
	
	private GameObject 		_fireworksSet;
	
	private GButton btn_sound; 
	private GButton btn_music; 
	private GButton btn_exit; 
	
	/// <summary>
	/// Holds the most recently built sequence. Each phase replaces it, and only this one is killed
	/// when the scene is left.
	/// </summary>
	private Sequence seq;
	
	/// <summary>
	/// prepareBoard must run before prepareGame, because prepareGame moves the countdown objects
	/// and uses the sound player that prepareBoard looks up.
	/// </summary>
	void Start() {
		_fireworksSet			= GameObject.Find("FireworksSet");
		manageParticlesIn(_fireworksSet, false);
		
		prepareBoard();
		prepareGame();
	}
	
	void Update() {
		
		// While a MAN player holds the dice, they follow the mouse and tumble with it, and the
		// shake sound plays only while the mouse is moving.
		if(_currLvlPhase == LevelPhase.PLAYER_MOVE_DICES) {
			
			if (Input.GetAxis ("Mouse X") == 0 && Input.GetAxis ("Mouse Y") == 0) {
				soundPlayer.stopCurrentSound();
			}
			else {
				soundPlayer.playDiceShake();
			}
			
			// Перетаскивание кубика мышкой
            Ray r =  Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
           
			RaycastHit hit;
			
			// The dice are placed on whatever the ray hits first within 50 units, normally the
			// raised drag plane. They sit 0.5 to each side of the hit point, so they are 1 unit
			// apart.
			if(Physics.Raycast(r, out hit, 50)) {
				
				dice0.transform.position = new Vector3(hit.point.x - 0.5F, hit.point.y, hit.point.z);
				dice1.transform.position = new Vector3(hit.point.x + 0.5F, hit.point.y, hit.point.z);
				
			}
			
			// Rotation is 5 degrees per unit of mouse axis movement this frame, so a still mouse
			// leaves the dice unrotated.
			dice0.transform.Rotate (Input.GetAxis ("Mouse X")*5, 0, Input.GetAxis ("Mouse Y")*5);
			dice1.transform.Rotate (Input.GetAxis ("Mouse X")*5, 0, Input.GetAxis ("Mouse Y")*5);

		}
		
		
		// After a win, the Space key returns to the main menu scene.
		if(_currLvlPhase == LevelPhase.PLAYER_WINNED){
			if(Input.GetKey (KeyCode.Space)) {
				if(seq != null) seq.Kill();
				Application.LoadLevel ("SceneMM");
			}	
		}
		
	}
	
	private void prepareBoard() {
		
		Debug.Log("prepare Board!");
		_currLvlPhase		= LevelPhase.START_LEVEL;				
		
		musicPlayer			= GameObject.Find("MusicPlayer").GetComponent <MusicPlayerController>();
		soundPlayer			= GameObject.Find("SoundPlayer").GetComponent <SoundPlayerController>();
		
		// The finish cell is 93 for level 1, 120 for level 2, and 93 for any other level.
		_levelFinishCellIndex = (levelNumber == 1) ? 93 : ((levelNumber == 2) ? 120 : 93 );

		playersAmount  = 4; 
		
		dice_tracking_plane = GameObject.Find("DiceDragTracker");
		
		// Every object tagged as a map anchor is hidden; it only supplies positions and cell data.
		GameObject[] m_anchors			= GameObject.FindGameObjectsWithTag(SharedModel.MAP_ANCHOR_NAME);
		for(int i = 0; i < m_anchors.Length; i++) {
			m_anchors[i].renderer.enabled = false;
		}
		
		// levelNumber chooses the anchor layout and the music. A value outside 1 to 3 sets up
		// neither.
		if(levelNumber == 1) {
			SharedModel.initializeTravelMapAnchors(m_anchors);
			musicPlayer.playTravelCountry();
		}
		if(levelNumber == 2) {
			SharedModel.initializeWorldMapAnchors(m_anchors);
			musicPlayer.playTravelWorld();
		}
		if(levelNumber == 3) {
			SharedModel.initializeSpaceMapAnchors(m_anchors);
			musicPlayer.playTravelSpace();
		}
		
		start_game		= GameObject.Find("start_game");
		
		start_game_1	= GameObject.Find("start_game_1");
		start_game_2	= GameObject.Find("start_game_2");
		start_game_3	= GameObject.Find("start_game_3");
		
		msg_move_red_player 	= GameObject.Find("msg_move_red");
		msg_move_yellow_player 	= GameObject.Find("msg_move_yellow");
		msg_move_green_player 	= GameObject.Find("msg_move_green");
		msg_move_blue_player 	= GameObject.Find("msg_move_blue");
		
		bonus_dop 	= GameObject.Find("bonus_dop");
		
		bonus_up 	= GameObject.Find("bonus_up");
		bonus_left 	= GameObject.Find("bonus_left");
		bonus_right 	= GameObject.Find("bonus_right");
		bonus_down 	= GameObject.Find("bonus_down");
			
		bonus_start 	= GameObject.Find("bonus_start");
		bonus_stop 	= GameObject.Find("bonus_stop");
		
		bonus_win_red 	= GameObject.Find("bonus_win_red");
		bonus_win_yellow 	= GameObject.Find("bonus_win_yellow");
		bonus_win_green 	= GameObject.Find("bonus_win_green");
		bonus_win_blue 	= GameObject.Find("bonus_win_blue");
		
		
		msg_drop_dices 	= GameObject.Find("msg_drop_dices");
		
		// All banners start hidden and are shown only when their event happens.
		msg_move_red_player.guiTexture.enabled = false;
		msg_move_yellow_player.guiTexture.enabled = false;
		msg_move_green_player.guiTexture.enabled = false;
		msg_move_blue_player.guiTexture.enabled = false;
		
		bonus_dop.guiTexture.enabled = false;
		
		bonus_up.guiTexture.enabled = false;
		bonus_left.guiTexture.enabled = false;
		bonus_right.guiTexture.enabled = false;
		bonus_down.guiTexture.enabled = false;
		
		bonus_start.guiTexture.enabled = false;
		bonus_stop.guiTexture.enabled = false;
		
		
		bonus_win_red.guiTexture.enabled = false;
		bonus_win_yellow.guiTexture.enabled = false;
		bonus_win_green.guiTexture.enabled = false;
		bonus_win_blue.guiTexture.enabled = false;
		
		msg_drop_dices.guiTexture.enabled = false;
		
		// Each button's presses come back through processActionWithValue. A button starts toggled
		// when the shared setting for its sound or music is off.
		btn_music = GameObject.Find ("btn_music").GetComponent <GButton> ();
		btn_music.d = this;
		
		if(!SharedModel.me.isMusicPlaying) {
			btn_music.isToggle = true;
		}

		btn_sound = GameObject.Find ("btn_sound").GetComponent <GButton> ();
		btn_sound.d = this;
		
		if(!SharedModel.me.isSoundPlaying) {
			btn_sound.isToggle = true;
		}
		
		
		btn_exit = GameObject.Find ("btn_exit").GetComponent <GButton> ();
		btn_exit.d = this;
		
		// Fireworks are looked up and switched off again here, as in Start, so they stay off until
		// showWinCongratulation.
		_fireworksSet			= GameObject.Find("FireworksSet");
		manageParticlesIn(_fireworksSet, false);
	}
	
	/// <summary>
	/// Handles button actions by name. Sound and music flags are saved in SharedModel.me, so they
	/// persist beyond this controller; an unknown action name does nothing.
	/// </summary>
	public void processActionWithValue(string action, string actionValue) {
		if(action == "sound_off") {
			SharedModel.me.isSoundPlaying = false;
			// Turning sound off also cuts any effect that is playing now, not just future ones.
			soundPlayer.stopCurrentSound();
		}
		else 
		if(action == "sound_on") {
			SharedModel.me.isSoundPlaying = true;
		}
		else 
		if(action == "music_off") {
			SharedModel.me.isMusicPlaying = false;
			musicPlayer.stopCurrentSound();
		}
		else 
		if(action == "music_on") {
			SharedModel.me.isMusicPlaying = true;
			// Turning music on resumes the current track right away.
			musicPlayer.startPlayCurrentMusic();
		}
		else 
		if(action == "backToMain") {
			// Only the sequence in seq is killed here; standalone HOTween.To tweens are not.
			if(seq != null) seq.Kill();
			Application.LoadLevel ("SceneMM");
		}
		
	}
	
	/// <summary>
	/// Sets emit on the ParticleEmitter of each direct child of holder. Grandchildren are not
	/// visited, and each child must carry that component.
	/// </summary>
	private void manageParticlesIn(GameObject holder, bool turnOnOff) {
		foreach (Transform tr in holder.transform) {
			tr.gameObject.GetComponent<ParticleEmitter>().emit	= turnOnOff;
		}
	}
	
	/// <summary>
	/// The camera is locked during the countdown and is unlocked later per turn.
	/// </summary>
	private void prepareGame() {
		_currLvlPhase		= LevelPhase.LEVEL_COUNTDOWN;				

		SharedModel.me.cameraControlEnable 		= false;
		
		// All four countdown images start just below the screen, at viewport y -0.1.
		start_game.transform.position 			= new Vector3(0.5F, -0.1F);
		start_game_1.transform.position 		= new Vector3(0.5F, -0.1F);
		start_game_2.transform.position 		= new Vector3(0.5F, -0.1F);
		start_game_3.transform.position 		= new Vector3(0.5F, -0.1F);
		

		// startGame runs only when the whole countdown sequence completes.
		seq = new Sequence(new SequenceParms().OnComplete(startGame));
		
		// Each number springs from below to the screen centre over 1 second and plays the counter
		// sound when it lands. It then leaves upward to y 1.1 in 0.4 seconds, so the four steps
		// take 4 × 1.4 = 5.6 seconds.
		seq.Append(HOTween.To(start_game_3.transform, 1.0F, new TweenParms().Prop("position", new Vector3(0.5F, 0.5F, 0)).Ease(EaseType.EaseOutElastic).OnComplete(soundPlayer.playStartCounter)));
		seq.Append(HOTween.To(start_game_3.transform, 0.4F, new TweenParms().Prop("position", new Vector3(0.5F, 1.1F, 0)).Ease(EaseType.EaseInCubic)));
		
		seq.Append(HOTween.To(start_game_2.transform, 1.0F, new TweenParms().Prop("position", new Vector3(0.5F, 0.5F, 0)).Ease(EaseType.EaseOutElastic).OnComplete(soundPlayer.playStartCounter)));
		seq.Append(HOTween.To(start_game_2.transform, 0.4F, new TweenParms().Prop("position", new Vector3(0.5F, 1.1F, 0)).Ease(EaseType.EaseInCubic)));
		
		seq.Append(HOTween.To(start_game_1.transform, 1.0F, new TweenParms().Prop("position", new Vector3(0.5F, 0.5F, 0)).Ease(EaseType.EaseOutElastic).OnComplete(soundPlayer.playStartCounter)));
		seq.Append(HOTween.To(start_game_1.transform, 0.4F, new TweenParms().Prop("position", new Vector3(0.5F, 1.1F, 0)).Ease(EaseType.EaseInCubic)));
		
		seq.Append(HOTween.To(start_game.transform, 1.0F, new TweenParms().Prop("position", new Vector3(0.5F, 0.5F, 0)).Ease(EaseType.EaseOutElastic).OnComplete(soundPlayer.playStartCounter)));
		seq.Append(HOTween.To(start_game.transform, 0.4F, new TweenParms().Prop("position", new Vector3(0.5F, 1.1F, 0)).Ease(EaseType.EaseInCubic)));
		
		seq.Play();
		
	}
	
	private void startGame() {
		_currLvlPhase		= LevelPhase.START_GAME;				
		
		start_game.guiTexture.enabled 		= false;
		start_game_1.guiTexture.enabled 	= false;
		start_game_2.guiTexture.enabled 	= false;
		start_game_3.guiTexture.enabled 	= false;
		
		
		float tmp_ch_vshift 		= 0.0F;
		float tmp_ch_hshift 		= 0.0F;
		
		
		if(levelNumber == 1) tmp_ch_hshift = CHIP_HSHIFT1;
		tmp_ch_vshift 		= CHIP_VSHIFT1;
		if(levelNumber == 2) tmp_ch_hshift = CHIP_HSHIFT2;
		tmp_ch_vshift 		= CHIP_VSHIFT2;
		if(levelNumber == 3) tmp_ch_hshift = CHIP_HSHIFT3;
		tmp_ch_vshift 		= CHIP_VSHIFT3;
		                                                                            
		GameObject tmpChip;
		GameObject tmpAnchor;
		Vector3 tmpAnchorPos;
		
		SharedModel.PlayerType[] 				playersTypes;
		playersTypes								= SharedModel.me.playersType;
		
		players										= new PlayerVO[playersAmount];
		
		int tmpPlayerIndex								 = 0;
		
		// Slots marked NO_PLAYER are skipped, but i stays the slot index, so colour, chip colour
		// and offset follow the chosen slot rather than the player's place in players.
		// playerChipColors and playerChipsShift must have an entry for every slot, and at most
		// playersAmount slots may be seated.
		for (int i = 0; i < playersTypes.Length; i++){
			if(playersTypes[i] == SharedModel.PlayerType.NO_PLAYER) {
				continue;
			}
			
			currPlayer							= new PlayerVO();
			
			tmpChip								 = GameObject.Instantiate(Resources.Load("prefabs/prfbPlayerChip")) as GameObject;
			
			Debug.Log("ints "+i);
			tmpChip.GetComponent<PlayerChipController>().chipColor									= SharedModel.playerChipColors[i];
			
			currPlayer.chip						= tmpChip;
			currPlayer.playerType				= playersTypes[i];
			currPlayer.cellPosition				= 0;
			currPlayer.colorIndex				= i;
			
			// Every chip starts on cell 0, found by the anchor name plus the index.
			tmpAnchor							= GameObject.Find(SharedModel.MAP_ANCHOR_NAME + currPlayer.cellPosition);
			tmpAnchorPos						= tmpAnchor.transform.position;
			
			// Each chip is offset from the anchor centre by its slot's shift vector scaled by the
			// level's shift, and sits at height 0.
			tmpChip.transform.position			= new Vector3(tmpAnchorPos.x + SharedModel.playerChipsShift[i].x*tmp_ch_hshift, 
			                                                      0.0F, 
			                                                      tmpAnchorPos.z + SharedModel.playerChipsShift[i].y*tmp_ch_vshift);
			// The chip's pointer is aimed at the true anchor centre, not at the offset chip
			// position.
			tmpChip.GetComponent<PlayerChipController>().pointerAnchorPos	= tmpAnchorPos;
			
			players[tmpPlayerIndex]				= currPlayer;
			
			tmpPlayerIndex++;
		}
		
		// The first filled slot always moves first. This assumes at least one player type is not
		// NO_PLAYER.
		currPlayer								= players[0];
		
		// Both dice spawn at the same point above the origin, each with its own shadow, and are
		// dropped at once. Their names are set to DICE0 and DICE1 because diceCompleteMove tells
		// them apart by name.
		dice0									= GameObject.Instantiate(Resources.Load("prefabs/prfbDice")) as GameObject;
		dice0.transform.position				= new Vector3(0, 5.01F, 0);
		GameObject shadow0 = GameObject.Instantiate(Resources.Load("prefabs/prfbDiceShadow")) as GameObject;
		dice0.GetComponent<DiceController>().shadow = shadow0;
		dice0.GetComponent<DiceController>().drop();
		dice0.GetComponent<DiceController>().d				= this;
		dice0.name											= SharedModel.DICE0;
		
		dice1									= GameObject.Instantiate(Resources.Load("prefabs/prfbDice")) as GameObject;
		dice1.transform.position				= new Vector3(0, 5.01F, 0);
		GameObject shadow1 = GameObject.Instantiate(Resources.Load("prefabs/prfbDiceShadow")) as GameObject;
		dice1.GetComponent<DiceController>().shadow = shadow1;
		dice1.GetComponent<DiceController>().drop();
		dice1.GetComponent<DiceController>().d				= this;
		dice1.name											= SharedModel.DICE1;
		
		// The first turn gets the normal turn banner.
		prepareMoveNextPlayer(false);
		
	}
	
	/// <summary>
	/// For an extra move the banner is skipped and the same player moves straight away. Otherwise
	/// the player's coloured banner drops in, pauses and leaves before moveNextPlayer runs.
	/// </summary>
	private void prepareMoveNextPlayer(bool isAdditionalMove) {
		_currLvlPhase		= LevelPhase.PREPARE_MOVE_NEXT_PLAYER;				

		SharedModel.me.cameraControlEnable 		= false;
		
		if(isAdditionalMove) {
			moveNextPlayer();
			return;
		}
		
		GameObject tmpMsg			= getMoveMsgById(currPlayer.colorIndex);
		tmpMsg.guiTexture.enabled	= true;
		tmpMsg.transform.position	= new Vector3(0.5F, 1.5F, 0);
		
		seq = new Sequence(new SequenceParms().OnComplete(moveNextPlayer));
		
		// The timing is a 0.5 s wait, a 1.5 s elastic drop from y 1.5 to the centre, then 0.5 s
		// off the bottom, 2.5 s in all.
		seq.AppendInterval(0.5f);
		seq.Append(HOTween.To(tmpMsg.transform, 1.5F, new TweenParms().Prop("position", new Vector3(0.5F, 0.5F, 0)).Ease(EaseType.EaseOutElastic)));
		seq.Append(HOTween.To(tmpMsg.transform, 0.5F, new TweenParms().Prop("position", new Vector3(0.5F, -0.1F, 0)).Ease(EaseType.EaseInCubic)));
		
		seq.Play();
		
	}
	
	private void moveNextPlayer() {
		
		// The banner is hidden even after an extra move, when it was never shown; disabling it
		// again is harmless.
		GameObject tmpMsg			= getMoveMsgById(currPlayer.colorIndex);
		tmpMsg.guiTexture.enabled	= false;
		
		// A MAN player gets the camera brought to their chip and the dice placed beside it, then
		// waits to drag them. Any other player type throws at random at once.
		if(currPlayer.playerType == SharedModel.PlayerType.MAN) {
			
			seq = new Sequence(new SequenceParms().OnComplete(afterCamMovedToChip));
			
			// The camera goes to height 4, 1 unit behind the chip on z. showWinCongratulation uses
			// the same framing.
			Vector3 newCamPos		= new Vector3(currPlayer.chip.transform.position.x, 4.0F, currPlayer.chip.transform.position.z-1.0F);
			seq.Append(HOTween.To(Camera.main.transform, 1.0F, new TweenParms().Prop("position", newCamPos).Ease(EaseType.EaseInOutCubic)));
			
			// The drop-dice hint starts off screen at viewport x 1.7 and springs to x 1.0, after
			// the camera tween because it is appended to the same sequence.
			Vector3 dice_drop_pos		= new Vector3(1.7F, msg_drop_dices.transform.position.y, msg_drop_dices.transform.position.z);
			msg_drop_dices.guiTexture.enabled = true;
			msg_drop_dices.transform.position	= dice_drop_pos;
			seq.Append(HOTween.To(msg_drop_dices.transform, 0.5F, new TweenParms().Prop("position", new Vector3(1.0F, dice_drop_pos.y, dice_drop_pos.z)).Ease(EaseType.EaseOutElastic)));
			
			// move dices to chip
			Vector3 newPos				 = currPlayer.chip.transform.position;
			// The dice go 1.8 units from the chip along the line towards the world origin. For a
			// chip at (3, 0, 4), toOrigin is (-3, 0, -4), cos = -0.6 and sin = -0.8, so the base
			// is (1.92, 0.5, 2.56).
			Vector3 toOrigin	 = Vector3.zero-newPos;
			float angle = Mathf.Atan2 (toOrigin.z, toOrigin.x);
			Vector3 diceBasePos			 = new Vector3(newPos.x + Mathf.Cos(angle)*1.8F, 0.5F, newPos.z + Mathf.Sin(angle)*1.8F);
			
			// Before tweening, both dice are snapped to height 0.5 around their current midpoint
			// and their spin and speed are cleared, so physics left over from the last throw does
			// not fight the tween.
			Vector3 dicesBasePoint		 = Vector3.Lerp(dice0.transform.position, dice1.transform.position, 0.5F);
			
			dice0.transform.position	 = new Vector3(dicesBasePoint.x - 0.5F, 0.5F, dicesBasePoint.z);
			dice1.transform.position	 = new Vector3(dicesBasePoint.x + 0.5F, 0.5F, dicesBasePoint.z);
			
			dice0.rigidbody.angularVelocity	= Vector3.zero;
			dice1.rigidbody.angularVelocity	= Vector3.zero;
			
			// dice1 is lifted 0.5 so the two dice do not overlap while dice1 waits for its tween.
			dice1.transform.position	+= Vector3.up *0.5F;
			
			dice0.rigidbody.velocity	= Vector3.zero;
			dice1.rigidbody.velocity	= Vector3.zero;
			
			Vector3	base0			 = diceBasePos + Vector3.left*0.5F;
			Vector3	base1 			 = diceBasePos + Vector3.right*0.5F;
			
			// The dice move one after the other, 0.35 s each, and end 1 unit apart around the base
			// point. afterCamMovedToChip runs after the last of these tweens.
			seq.Append	(HOTween.To(dice0.transform, 0.35F, new TweenParms().Prop("position", base0).Ease(EaseType.EaseInOutCubic)));
			seq.Append  (HOTween.To(dice1.transform, 0.35F, new TweenParms().Prop("position", base1).Ease(EaseType.EaseInOutCubic)));
			

			seq.Play();
			
		} else {
			SharedModel.me.cameraControlEnable 		= true;
			
			// The values are cleared and the phase is set before randomDrop, so the coming
			// diceCompleteMove calls are accepted and must both report again.
			_dice0Value	= 0;
			_dice1Value	= 0;
			
			_currLvlPhase		= LevelPhase.DICES_DROPPED;				
			
			dice0.GetComponent<DiceController>().randomDrop();
			dice1.GetComponent<DiceController>().randomDrop();
		}
		
		// StartMove runs for both player types, while the sequence for a MAN player is still
		// playing.
		currPlayer.chip.GetComponent<PlayerChipController>().StartMove();
	}
	
	/// <summary>
	/// Only after this point does OnDiceDown accept a grab. updateNewPosition is called before
	/// camera control is switched back on.
	/// </summary>
	private void afterCamMovedToChip() {
		
		_currLvlPhase		= LevelPhase.READY_FOR_PLAYER_DROP_DICES;				
		Camera.main.GetComponent<GCameraController>().updateNewPosition();
		
		SharedModel.me.cameraControlEnable 		= true;
		
	}
	
	/// <summary>
	/// Maps colorIndex 0 to red, 1 to yellow and 2 to green; any other value gives blue.
	/// </summary>
	private GameObject getMoveMsgById(int index) {
		if(index == 0) {
			return msg_move_red_player;
		}
		else if(index == 1) {
			return msg_move_yellow_player;
		}
		else if(index == 2) {
			return msg_move_green_player;
		}
		return msg_move_blue_player;
	}
	
	
	/// <summary>
	/// Called from a die when it lands; it only plays the landing sound.
	/// </summary>
	public void diceHitBoard() {
		soundPlayer.playDiceDrop();
	}
	
	// mouse down on dice
	public void OnDiceDown(GameObject dice) {
		
		// A grab is ignored unless the dice are placed and waiting, so clicks during animations or
		// AI turns do nothing.
		if(_currLvlPhase != LevelPhase.READY_FOR_PLAYER_DROP_DICES) return;		
		
		_currLvlPhase		= LevelPhase.PLAYER_MOVE_DICES;				
		
		// Both values are cleared so that diceCompleteMove waits for fresh results from both dice.
		_dice0Value					= 0;
		_dice1Value					= 0;
		
		SharedModel.me.cameraControlEnable = false;
		
		dice0.GetComponent<DiceController>().isHanging		= true;
		dice1.GetComponent<DiceController>().isHanging		= true;
		// The drag plane goes 4 units below the camera, but never below 0.5. With the camera at y
		// 4 this gives 0, which is clamped to 0.5; at y 10 it gives 6.
		float max_dices_shift 		= Camera.main.transform.position.y - DICES_SHIFT_FROM_CAMERA;
		max_dices_shift				= (max_dices_shift < MINIMUM_DICE_Y_POSITION) ? MINIMUM_DICE_Y_POSITION : max_dices_shift;
		dice_tracking_plane.transform.position	= new Vector3(0, max_dices_shift, 0); 
		
	}
	
		

	// mouse up on dice
	public void OnDiceUp(GameObject dice) {
		
		// Only a release that ends an active drag counts.
		if(_currLvlPhase != LevelPhase.PLAYER_MOVE_DICES) return;
		
		msg_drop_dices.guiTexture.enabled	= true;
		// The hint slides off to the right over 0.85 s.
		HOTween.To(msg_drop_dices.transform, 0.85F, new TweenParms().Prop("position", new Vector3(1.5f, msg_drop_dices.transform.position.y, 0)).Ease(EaseType.EaseInCubic));
		// The drag plane is moved well above the board so it no longer catches the mouse ray.
		dice_tracking_plane.transform.position	= new Vector3(0, 40, 0); 
		
		SharedModel.me.cameraControlEnable  = true;
		
		dice0.GetComponent<DiceController>().drop();
		dice1.GetComponent<DiceController>().drop();
		
		_currLvlPhase		= LevelPhase.DICES_DROPPED;				
		
		soundPlayer.stopCurrentSound();
		
	}
	
	// кубик остановился, количество точек на дне
	public void diceCompleteMove(string diceName, int side) {
		
		// Reports are taken only after the dice were released or thrown at random; earlier
		// landings, such as the first drop in startGame, are ignored.
		if(_currLvlPhase != LevelPhase.DICES_DROPPED) return;
		
		if(diceName == SharedModel.DICE0) {
			_dice0Value		= side;
		}
		else if(diceName == SharedModel.DICE1) {
			_dice1Value		= side;
		}
		
		Debug.Log("DD:"+_dice0Value+" "+_dice1Value);
		
		// The chip moves only once both dice have reported a face above 0, in whichever order they
		// arrive.
		if(_dice0Value > 0 && _dice1Value > 0) {
			movePlayerChip();
		}
		
	}
	
	private void movePlayerChip() {
		
		// The move is trimmed so it never passes the finish. At cell 88 with 4 + 5 and finish 93,
		// fix = 88 + 9 - 93 = 4 and the real move is 5, landing on 93. At cell 10 with a 7, fix is
		// negative and clamps to 0, so the full 7 is used.
		_fixDiceValues		= (currPlayer.cellPosition + _dice0Value + _dice1Value - _levelFinishCellIndex);
		_fixDiceValues		= (_fixDiceValues < 0) ? 0 : _fixDiceValues; 
		int realDiceValue	= _dice0Value + _dice1Value - _fixDiceValues;
		
		seq = new Sequence(new SequenceParms().OnComplete(onPlayerChipMovingAnimationComplete));
		
		GameObject nextAnchor;
		GameObject prevAnchor;
		Vector3 midPoint;				

		float tmp_ch_vshift 		= 0.0F;
		float tmp_ch_hshift 		= 0.0F;
		
		
		if(levelNumber == 1) tmp_ch_hshift = CHIP_HSHIFT1;
		tmp_ch_vshift 		= CHIP_VSHIFT1;
		if(levelNumber == 2) tmp_ch_hshift = CHIP_HSHIFT2;
		tmp_ch_vshift 		= CHIP_VSHIFT2;
		if(levelNumber == 3) tmp_ch_hshift = CHIP_HSHIFT3;
		tmp_ch_vshift 		= CHIP_VSHIFT3;
		
		// Each cell stepped takes two 0.2 s tweens: a hop to the midpoint between the previous and
		// next anchor at height 0.4, then the landing. So 5 cells take 2 seconds.
		for(int i = 1; i <= realDiceValue; i++) {
			
			nextAnchor = GameObject.Find(SharedModel.MAP_ANCHOR_NAME + (currPlayer.cellPosition + i));
			prevAnchor = GameObject.Find(SharedModel.MAP_ANCHOR_NAME + (currPlayer.cellPosition + i - 1));
			
			Vector3 m_anchor_pos		= nextAnchor.transform.position;
			midPoint				= new Vector3((m_anchor_pos.x - prevAnchor.transform.position.x)/2 + prevAnchor.transform.position.x, 
			                                      0.4F,
			                                      (nextAnchor.transform.position.z - prevAnchor.transform.position.z)/2 + prevAnchor.transform.position.z);
			
			seq.Append(HOTween.To(currPlayer.chip.transform, 0.2F, new TweenParms().Prop("position", midPoint).Ease(EaseType.EaseInSine)));
			
			// Middle steps land on the anchor centre. Only the last step applies the player's
			// colour offset, so the resting chip matches the layout used in startGame.
			if(i < realDiceValue) {
				seq.Append	(HOTween.To(currPlayer.chip.transform, 0.2F, new TweenParms().Prop("position", nextAnchor.transform.position).Ease(EaseType.EaseOutSine).OnComplete(onCompleteMoveStep)));
			} else {
				seq.Append  (HOTween.To(currPlayer.chip.transform, 0.2F, new TweenParms().Prop("position", new Vector3(nextAnchor.transform.position.x + SharedModel.playerChipsShift[currPlayer.colorIndex].x*tmp_ch_hshift, 
				                                                                                                       nextAnchor.transform.position.y,
				                                                                                                       nextAnchor.transform.position.z + SharedModel.playerChipsShift[currPlayer.colorIndex].y*tmp_ch_vshift)).Ease(EaseType.EaseOutSine).OnComplete(onCompleteMoveStep)));
			}
			
		}
		
		seq.Play();
		
		// The pointer is hidden while the sequence plays, and setNextCurrPlayer shows it again.
		currPlayer.chip.GetComponent<PlayerChipController>().hidePointer();
		
	}
	
	/// <summary>
	/// Runs at each landing, so the move sound plays once per cell.
	/// </summary>
	private void onCompleteMoveStep() {
		soundPlayer.playChipMove();
	}
	
	
	private void onPlayerChipMovingAnimationComplete() {
		
		// Adds the same trimmed step count the animation used, rebuilt from the stored dice and
		// overshoot values.
		currPlayer.cellPosition += (_dice0Value + _dice1Value - _fixDiceValues);
		checkCellWherePlayerChipStopped();
	}
	
	private void checkCellWherePlayerChipStopped() {
		
		// The cell's AnchorController gives the action for the cell and, for jumps, the target
		// cell index in jumpIndex.
		GameObject tmpAnchor			= GameObject.Find(SharedModel.MAP_ANCHOR_NAME + (currPlayer.cellPosition));
		
		SharedModel.CellActions tmpAction = tmpAnchor.GetComponent<AnchorController>().cellAction;
		GameObject nextMoveAnchor		= null;
		
		int tmpIndex					= tmpAnchor.GetComponent<AnchorController>().jumpIndex;
		
		// All five strengths of a direction share one banner, the level-1 value, and move to
		// jumpIndex.
		if(tmpAction == SharedModel.CellActions.ActionDown1 ||
		   tmpAction == SharedModel.CellActions.ActionDown2 ||
		   tmpAction == SharedModel.CellActions.ActionDown3 ||
		   tmpAction == SharedModel.CellActions.ActionDown4 ||
		   tmpAction == SharedModel.CellActions.ActionDown5) {
			
			nextMoveAnchor			= GameObject.Find(SharedModel.MAP_ANCHOR_NAME + (tmpIndex));
			showMoveMessage(SharedModel.CellActions.ActionDown1);
		}
		else
		if(tmpAction == SharedModel.CellActions.ActionUp1 ||
		   tmpAction == SharedModel.CellActions.ActionUp2 ||
		   tmpAction == SharedModel.CellActions.ActionUp3 ||
		   tmpAction == SharedModel.CellActions.ActionUp4 ||
		   tmpAction == SharedModel.CellActions.ActionUp5) {
			nextMoveAnchor			= GameObject.Find(SharedModel.MAP_ANCHOR_NAME + (tmpIndex));
			showMoveMessage(SharedModel.CellActions.ActionUp1);
		}
		else
		if(tmpAction == SharedModel.CellActions.ActionLeft1 ||
		   tmpAction == SharedModel.CellActions.ActionLeft2 ||
		   tmpAction == SharedModel.CellActions.ActionLeft3 ||
		   tmpAction == SharedModel.CellActions.ActionLeft4 ||
		   tmpAction == SharedModel.CellActions.ActionLeft5) {
			nextMoveAnchor			= GameObject.Find(SharedModel.MAP_ANCHOR_NAME + (tmpIndex));
			showMoveMessage(SharedModel.CellActions.ActionLeft1);
		}
		else
		if(tmpAction == SharedModel.CellActions.ActionRight1 ||
		   tmpAction == SharedModel.CellActions.ActionRight2 ||
		   tmpAction == SharedModel.CellActions.ActionRight3 ||
		   tmpAction == SharedModel.CellActions.ActionRight4 ||
		   tmpAction == SharedModel.CellActions.ActionRight5) {
			nextMoveAnchor			= GameObject.Find(SharedModel.MAP_ANCHOR_NAME + (tmpIndex));
			showMoveMessage(SharedModel.CellActions.ActionRight1);
		}
		else
		if(tmpAction == SharedModel.CellActions.ActionAdditionalMove) {
			// Extra move, stop and empty store their result on the player. setNextCurrPlayer reads
			// it after the banner ends.
			currPlayer.actionAfterMove = tmpAction;
			showMoveMessage(tmpAction);
		}
		else 
		if(tmpAction == SharedModel.CellActions.ActionStop) {
			currPlayer.actionAfterMove = tmpAction;
			showMoveMessage(tmpAction);
		}
		else 
		if(tmpAction == SharedModel.CellActions.ActionFail) {
			// A fail cell sends the chip back to cell 0.
			nextMoveAnchor			= GameObject.Find(SharedModel.MAP_ANCHOR_NAME + (0));
			showMoveMessage(tmpAction);
		}
		else if(tmpAction == SharedModel.CellActions.ActionEmpty) {
			currPlayer.actionAfterMove = SharedModel.CellActions.ActionEmpty;
			showMoveMessage(tmpAction);
		}
		else 
		if(tmpAction == SharedModel.CellActions.ActionGameEnd) { 
			// A game-end cell shows the win screen and does not pass the turn on.
			showWinCongratulation();
		}
		
		
		// For a jump or a fail, the position is updated at once while the chip is still tweening.
		// This order matters because movePlayerChipTo's completion checks the cell again using
		// cellPosition, so chained jumps are followed until a cell without a move is reached.
		if(nextMoveAnchor) {
			movePlayerChipTo(nextMoveAnchor.transform.position);
			currPlayer.cellPosition = nextMoveAnchor.GetComponent<AnchorController>().index;
		}
		
	}
	
	/// <summary>
	/// Slides the chip to a jump or fail target in 0.4 s with its colour offset, keeping the
	/// target's height. It then checks the new cell again.
	/// </summary>
	private void movePlayerChipTo(Vector3 next) {
		
		float tmp_ch_vshift 		= 0.0F;
		float tmp_ch_hshift 		= 0.0F;
		
		
		if(levelNumber == 1) tmp_ch_hshift = CHIP_HSHIFT1;
		tmp_ch_vshift 		= CHIP_VSHIFT1;
		if(levelNumber == 2) tmp_ch_hshift = CHIP_HSHIFT2;
		tmp_ch_vshift 		= CHIP_VSHIFT2;
		if(levelNumber == 3) tmp_ch_hshift = CHIP_HSHIFT3;
		tmp_ch_vshift 		= CHIP_VSHIFT3;
		
		
		HOTween.To(currPlayer.chip.transform, 0.4F, new TweenParms().Prop("position", new Vector3(next.x + SharedModel.playerChipsShift[currPlayer.colorIndex].x*tmp_ch_hshift, 
		                                                                                     next.y,
		                                                                                     next.z + SharedModel.playerChipsShift[currPlayer.colorIndex].y*tmp_ch_vshift)).Ease(EaseType.EaseInSine).OnComplete(checkCellWherePlayerChipStopped));
	}
	
	/// <summary>
	/// Ends the current turn: it shows and aims the chip pointer at the current cell, stops the
	/// chip, and picks who moves next.
	/// </summary>
	private void setNextCurrPlayer() {				
		currPlayer.chip.GetComponent<PlayerChipController>().showPointer();
		
		GameObject tmpAnchor			= GameObject.Find(SharedModel.MAP_ANCHOR_NAME + (currPlayer.cellPosition));
		currPlayer.chip.GetComponent<PlayerChipController>().pointToAnchorPosition(tmpAnchor.transform.position);
		
		currPlayer.chip.GetComponent<PlayerChipController>().StopMove();
		
		// An extra move keeps the same player and skips the banner. actionAfterMove is not cleared
		// here, so the landing cell of the next move decides what happens after it.
		if(currPlayer.actionAfterMove == SharedModel.CellActions.ActionAdditionalMove) {
			prepareMoveNextPlayer(true);
			return;
		}
		
		
		// players has playersAmount slots, but only non-NO_PLAYER types are filled, from index 0 up.
		// Empty slots stay null and are skipped. These loops end only if at least one player
		// exists.
		currPlayerIndex						 = (currPlayerIndex + 1) % playersAmount;
		currPlayer							= players[currPlayerIndex];
		
		while(currPlayer == null) {
			currPlayerIndex						 = (currPlayerIndex + 1) % playersAmount;
			currPlayer							= players[currPlayerIndex];		
		}
		 
		
		// A player marked Stop loses one turn: the mark is cleared and the next seat is tried.
		// With four players and seat 2 stopped, a turn leaving seat 1 clears seat 2 and goes to
		// seat 3. The loop ends within one round because each mark it meets is cleared.
		while(currPlayer.actionAfterMove == SharedModel.CellActions.ActionStop)
		{
			currPlayer.actionAfterMove = SharedModel.CellActions.ActionEmpty;
		
		
			currPlayerIndex						 = (currPlayerIndex + 1) % playersAmount;
			currPlayer							 = players[currPlayerIndex];
			
			while(currPlayer == null) {
				currPlayerIndex						 = (currPlayerIndex + 1) % playersAmount;
				currPlayer							 = players[currPlayerIndex];		
			}
		}
		
		prepareMoveNextPlayer(false);
	}
	
	/// <summary>
	/// Shows the banner and sound for a landing result, then calls onCompleteShowMessage.
	/// ActionEmpty has no banner and only waits 1 s. ActionGameEnd never comes here.
	/// </summary>
	private void showMoveMessage(SharedModel.CellActions action) {
		
		GameObject 	messageHolder	= null;
		Vector3 	holderStartPos	= Vector3.zero;
		
		if(action == SharedModel.CellActions.ActionDown1) {
			messageHolder		= bonus_down;
			soundPlayer.playRandomBonus();
		}
		else if(action == SharedModel.CellActions.ActionUp1) {
			messageHolder		= bonus_up;
			soundPlayer.playRandomBonus();
		}
		else if(action == SharedModel.CellActions.ActionLeft1) {
			messageHolder		= bonus_left;
			soundPlayer.playRandomBonus();
		}
		else if(action == SharedModel.CellActions.ActionRight1) {
			messageHolder		= bonus_right;
			soundPlayer.playRandomBonus();
		}
		else if(action == SharedModel.CellActions.ActionStop) {
			messageHolder		= bonus_stop;
			soundPlayer.playSoundStop();
		}
		else if(action == SharedModel.CellActions.ActionFail) {
			messageHolder		= bonus_start;
			soundPlayer.playSoundFail();
		}
		else if(action == SharedModel.CellActions.ActionAdditionalMove) {
			messageHolder		= bonus_dop;
			soundPlayer.playAddMove();
		}
		

		// Banners start off screen at viewport x 1.5, slide in to x 1.0 over 1.5 s, hold for 1 s,
		// then slide back out over 0.5 s.
		if(messageHolder) {
			messageHolder.guiTexture.enabled	= true;
			holderStartPos 						= new Vector3(1.5f, messageHolder.transform.position.y, messageHolder.transform.position.z);
			messageHolder.transform.position	= holderStartPos; 
		}

		
		// The holder (which may be null) and the action are passed in that order, and
		// onCompleteShowMessage reads them back by position.
		seq = new Sequence(new SequenceParms().OnComplete(onCompleteShowMessage, messageHolder, action));
		
		if(messageHolder) {
			seq.Append(HOTween.To(messageHolder.transform, 1.5F, new TweenParms().Prop("position", new Vector3(1.0F, messageHolder.transform.position.y, messageHolder.transform.position.z))));
			seq.AppendInterval(1.0F);
			seq.Append(HOTween.To(messageHolder.transform, 0.5F, new TweenParms().Prop("position", holderStartPos)));
		} else {
			seq.AppendInterval(1.0F);
		}
		
		seq.Play();
	}
	
	/// <summary>
	/// Hides the banner. Only empty, stop and extra-move results pass the turn on; for jumps and
	/// fails the turn goes on through the chip tween's recheck instead.
	/// </summary>
	private void onCompleteShowMessage(TweenEvent e) {
		
		GameObject tmpMsg 		= ((object[])e.parms)[0] as GameObject;
		SharedModel.CellActions tmpAction = (SharedModel.CellActions)((object[])e.parms)[1];
		
		
		if(tmpMsg) tmpMsg.guiTexture.enabled	= false;
		
		switch (tmpAction) {
			case SharedModel.CellActions.ActionEmpty:
			case SharedModel.CellActions.ActionStop:
			case SharedModel.CellActions.ActionAdditionalMove:		
				setNextCurrPlayer();
			break;
		}
		
	}
	
	
	/// <summary>
	/// Ends the level. The PLAYER_WINNED phase makes Update watch for Space, and no further turn is
	/// started.
	/// </summary>
	private void showWinCongratulation() {
		
		musicPlayer.playMusicWin();
		soundPlayer.playSoundWin();
		
		_currLvlPhase		= LevelPhase.PLAYER_WINNED;				
		SharedModel.me.cameraControlEnable = false;
		
		Vector3 	newCamPos;
		Vector3 newPos				 = currPlayer.chip.transform.position;
		newCamPos		= new Vector3(newPos.x, 4.0F, currPlayer.chip.transform.position.z-1.0F);
		// The camera flies to the same framing moveNextPlayer uses, but over 1.5 s.
		HOTween.To(Camera.main.transform, 1.5F, new TweenParms().Prop("position", newCamPos).Ease(EaseType.EaseInOutCubic));
		
		// The win banner follows the slot colour 0 to 3, in the same order as getMoveMsgById.
		if(currPlayer.colorIndex == 0)
			bonus_win_red.guiTexture.enabled	= true;
		
		if(currPlayer.colorIndex == 1)
			bonus_win_yellow.guiTexture.enabled	= true;
		
		if(currPlayer.colorIndex == 2)
			bonus_win_green.guiTexture.enabled	= true;
		
		if(currPlayer.colorIndex == 3)
			bonus_win_blue.guiTexture.enabled	= true;

		// Fireworks that have been off since Start begin emitting now.
		manageParticlesIn(_fireworksSet, true);
		
	}
	
}
