/*
 * Builds and runs an endless-runner track: a chain of ground cells, linked through neighbour
 * references, that the avatar runs along, turning at corners, jumping holes and leaning past
 * broken ledges while collecting coins and avoiding zombies. Start and TryAgain call CreateGround
 * and then CreatePlayer. On each unpaused frame, Update moves the player through UpdatePlayer,
 * checks coin and zombie contact, and then lets CreateNewGroundIfNeed drop visited cells behind
 * the player and append new ones ahead. The list m_grounds, the current cell m_playerGround and
 * the distance m_playerGroundOffset into it are the state every step shares. Every death goes
 * through DoRagDoll, which swaps the avatar for a ragdoll and destroys m_player; OnGUI then shows
 * the game-over panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class RunWorld : MonoBehaviour {

    public GameObject m_playerPrefabs;
    public GameObject m_ragdollPrefab;
    public Texture[] m_playerTexture;
    public GameObject m_PauseObject;
    public GameObject m_OverObject;
    public AudioClip m_jumpAudioClip;
    public AudioClip m_coinAudioClip;
    public GameObject m_LookAt;

    public GameObject IGroundA;
    public GameObject IGroundHoleA;
    public GameObject LGroundA;
    public GameObject IGroundB;
    public GameObject IGroundHoleB;
    public GameObject LGroundB;
    public GameObject IGroundBroken;
    public GameObject m_GoldCoin;
    public GameObject m_Zombie;
    public GameObject m_Zombie2;
    public GameObject m_Zombie3;

    /// <summary>
    /// UpdatePlayer clamps the speed to 8–25 every frame, so a start value below 8 becomes 8 on the
    /// first frame. The run then speeds up by 0.2 per second until it reaches 25.
    /// </summary>
    public float m_playerStartSpeed;
    /// <summary>
    /// Rate at which a jump's phase falls from 1 to −1, so a jump lasts 2 / this value seconds.
    /// With 4, the jump lasts half a second, and no new jump can start until the phase reaches −1.
    /// </summary>
    public float m_playerJumpBaseOffet;
    /// <summary>
    /// Length of one cell along the run and the step between the centres of consecutive cells. The
    /// player's progress through a cell runs from 0 to this value.
    /// </summary>
    public float m_groundOffset;
    public float m_groundWidthSpace;
    public float m_playerBaseYHight;
    public float m_groundBaseYHight;
    /// <summary>
    /// CreateNextCell appends cells until the list holds exactly this many, so this is the number
    /// of live cells kept under and ahead of the player.
    /// </summary>
    public int m_MaxGroundNum;
    public UILabel m_scoreLabel;
    public UILabel m_CoinLabel;

    /// <summary>
    /// Minimum swipe length, in screen units along the swipe's longer axis, before a touch counts
    /// as a turn or a jump.
    /// </summary>
    public float m_TouchOffset;

    public GameObject m_TryAgainButton;

    /// <summary>
    /// When false, the side of each generated turn alternates through m_lastTurnDir instead of
    /// being random; the 35% chance of turning still applies.
    /// </summary>
    public bool IsRandomLGround;

    #region Types
    /// <summary>
    /// Every cell starts as Run. CreateObstacle may change it to JumpObstacle, LedgeLeft or
    /// LedgeRight, and CreateCellModel, CreateCoins and UpdatePlayer branch on the result.
    /// </summary>
    public enum enGroundType {

        Run,
        JumpGap,
        JumpObstacle,
        DuckObstacle,
        LedgeLeft,
        LedgeRight
    }


    public enum enGroundTheme {
        Stone,
        Bridge
    }
    public enum enDirType {

        North,
        South,
        East,
        West
    }


    public enum enChangeDir {

        Left,
        Right
    };

    /// <summary>
    /// One tile of the track. A cell's neighbour on the side of its own direction is the next cell,
    /// and the neighbour on the opposite side is the cell it was reached from. Objects placed on
    /// the cell are kept in its lists so they can be destroyed with it.
    /// </summary>
    public class GroundCell {

        public Vector3 GroundPosition;
        public enDirType GroundDirection;
        public enGroundType GroundType;
        public enGroundTheme GroundTheme;
        public GameObject GroundModel;

        public GroundCell NeighbourN;
        public GroundCell NeighbourS;
        public GroundCell NeighbourE;
        public GroundCell NeighbourW;

        public GameObject DecoN;
        public GameObject DecoS;
        public GameObject DecoE;
        public GameObject DecoW;

        /// <summary>
        /// Set by UpdatePlayer when the player stands on the cell. CreateNewGroundIfNeed removes
        /// only visited cells other than the current one.
        /// </summary>
        public bool Visited;

        /// <summary>
        /// Objects owned by this cell. CreateNewGroundIfNeed and DestroyAllObject destroy them and
        /// clear the lists before dropping the cell.
        /// </summary>
        public List<GameObject> m_deco = new List<GameObject>();
        public List<GameObject> m_coins = new List<GameObject>();
        public List<GameObject> m_zombies = new List<GameObject>();

        public GroundCell(Vector3 groundPosition, enDirType groundDirection, enGroundType groundType) {
            GroundPosition = groundPosition;
            GroundDirection = groundDirection;
            GroundType = groundType;
            GroundTheme = enGroundTheme.Stone;
            NeighbourN = null;
            NeighbourS = null;
            NeighbourE = null;
            NeighbourW = null;
        }
    }
	#endregion

    private GameObject m_player;
    private GameObject m_playerColider;
    private GameObject m_playerRagDoll;
    /// <summary>
    /// Direction the avatar faces and moves along. It changes only in UpdatePlayer, at mid-cell on
    /// a corner, taking the value of m_playerNextDirection.
    /// </summary>
    private enDirType m_playerDirection;
    private float m_playerSpeed;
    /// <summary>
    /// Distance run into the current cell, from 0 up to m_groundOffset. CreatePlayer starts it at
    /// half a cell, and UpdatePlayer resets it to 0 when the player moves to the next cell.
    /// </summary>
    private float m_playerGroundOffset;
    /// <summary>
    /// Sideways lean along the avatar's local x axis, clamped to ±1.2 and eased back toward 0 each
    /// frame. On ledge cells the player dies unless this lean is far enough toward the safe side.
    /// </summary>
    private float m_playerSideOffset;
    private float m_playerGroundWidth;
    /// <summary>
    /// Jump phase: −1 or lower means on the ground. PlayerJump sets it to 1, and UpdatePlayer
    /// lowers it until it drops to −1 again.
    /// </summary>
    private float m_playerJumpOffset;
    private float m_playerJumpYValue;
    private float m_playerSlide;
    private GroundCell m_playerGround;
    /// <summary>
    /// Heading requested by the last turn input, computed relative to m_playerDirection. It takes
    /// effect only when the player reaches the middle of a corner cell.
    /// </summary>
    private enDirType m_playerNextDirection;

    /// <summary>
    /// Direction of the last cell the player left, or of the corner cell once its turn is taken.
    /// When it differs from the current cell's direction, the current cell is a corner not yet
    /// handled. DoRagDoll also uses it to aim the push.
    /// </summary>
    private enDirType m_previousGroundDirection;

    /// <summary>
    /// Live cells in path order, oldest first. Index 0 is where a run starts, and where the player
    /// is put back if the chain ends under it.
    /// </summary>
    private List<GroundCell> m_grounds = new List<GroundCell>();

    /// <summary>
    /// Flipped at every generated turn while IsRandomLGround is false. Its sign picks the side of
    /// the next turn taken from North.
    /// </summary>
    private float m_lastTurnDir = -0.5f;

    /// <summary>
    /// Score banked from finished cells, starting at −15. The shown score is this value plus the
    /// whole units run into the current cell.
    /// </summary>
    private int m_scoreCheckInt = -15;

    /// <summary>
    /// While positive, the player runs at a quarter of the speed, the camera shakes and the hole
    /// check is skipped. It decays by 2 per second.
    /// </summary>
    private float m_playerStumble;

    private int m_scoreInt;

    private int m_coinsCollected;

    private List<GameObject> m_obstacle = new List<GameObject>();

    private Transform look;

    /// <summary>
    /// Fixed height for the camera target, captured at spawn, so the follow camera does not rise
    /// and fall with the avatar's look point.
    /// </summary>
    private float m_lookBaseY;

    private Vector3 m_easyTouchPos;

    private float m_coinHeight = 0.8f;
    private float m_zombieHeight = 0.5062695f;

    /// <summary>
    /// Set by the pause button. While it is true, Update and the touch handlers do nothing.
    /// </summary>
    private bool IsPause;

    /// <summary>
    /// Makes OnGUI tween the game-over panel in only once per death. CreatePlayer clears it.
    /// </summary>
    private bool IsOver;

    /// <summary>
    /// CreateGround must run first, because CreatePlayer places the player on m_grounds[0].
    /// </summary>
    private void Start() {
        Resources.UnloadUnusedAssets();
        CreateGround();
        CreatePlayer();
    }

    /// <summary>
    /// Starts a track from scratch: a North-facing Run cell at the origin at ground height, then
    /// enough new cells to fill the list to m_MaxGroundNum. CreatePlayer starts at index 0, so
    /// m_grounds must be empty beforehand, which is how DestroyAllObject leaves it.
    /// </summary>
    public void CreateGround() {
        Resources.UnloadUnusedAssets();
        GroundCell groundCell = new GroundCell(Vector3.zero, enDirType.North, enGroundType.Run);
        groundCell.GroundPosition.y = m_groundBaseYHight;
        m_grounds.Add(groundCell);

        // The first cell is built directly from IGroundA and never passes through CreateObstacle,
        // CreateZombies or CreateCoins, so the start tile is always plain. Unlike later models,
        // it is not parented to this object.
        groundCell.GroundModel = (GameObject) Instantiate(IGroundA, groundCell.GroundPosition, Quaternion.identity);
        CreateNewGroundIfNeed(true);
    }

    /// <summary>
    /// Keeps the track ahead filled and the track behind trimmed. With need true (the first build)
    /// it always appends. Otherwise it appends once the player is more than 5 units into the
    /// current cell, and trims once the player is at least halfway through it.
    /// </summary>
    public void CreateNewGroundIfNeed(bool need) {
        // This runs on every frame past 5 units, but CreateNextCell returns at once when the list
        // is already full.
        if (m_playerGroundOffset > 5.0f || need) {
            int count = m_grounds.Count;
            CreateNextCell(m_grounds[m_grounds.Count - 1], count);
            // The order of these calls matters. CreateObstacle sets the GroundType and GroundTheme
            // that CreateCellModel uses to pick a prefab. CreateZombies reads the model's name.
            // CreateCoins places coins by GroundType. Only cells appended by this call are
            // processed.
            for (int i = count; i < m_grounds.Count; i++) {
                CreateScenery(m_grounds[i]);
                CreateObstacle(m_grounds[i]);
                CreateCellModel(m_grounds[i]);

                CreateZombies(m_grounds[i]);
                CreateCoins(m_grounds[i]);
            }
        }
        // Progress through the current cell as a fraction. With m_groundOffset 10 and 6 units run
        // it is 0.6, so trimming happens.
        float groundOffsetValue = m_playerGroundOffset / m_groundOffset;
        if (!need && groundOffsetValue >= 0.5f) {
            // Walks backward from the player's cell toward the oldest, so RemoveAt(i) never shifts
            // a cell that is still to be checked. If the player's cell is not in the list, IndexOf
            // gives −1 and nothing is removed.
            for (int i = m_grounds.IndexOf(m_playerGround); i >= 0; i--) {
                // Only cells the player has stood on are removed, never the current one, so the
                // cell underneath and every cell ahead survive.
                if (m_grounds[i].Visited && m_playerGround != m_grounds[i]) {
                    for (int j = m_grounds[i].m_deco.Count - 1; j >= 0; j--) {
                        Destroy(m_grounds[i].m_deco[j]);
                    }
                    m_grounds[i].m_deco.Clear();
                    m_grounds[i].m_deco.TrimExcess();

                    for (int j = m_grounds[i].m_coins.Count - 1; j >= 0; j--) {
                        Destroy(m_grounds[i].m_coins[j]);
                    }
                    m_grounds[i].m_coins.Clear();
                    m_grounds[i].m_coins.TrimExcess();

                    for (int j = m_grounds[i].m_zombies.Count - 1; j >= 0; j--) {
                        Destroy(m_grounds[i].m_zombies[j]);
                    }
                    m_grounds[i].m_zombies.Clear();
                    m_grounds[i].m_zombies.TrimExcess();

                    // The cell leaves the list after its model and objects are destroyed. The back
                    // link of the next cell still refers to it.
                    Destroy(m_grounds[i].GroundModel);
                    m_grounds.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// Appends cells one at a time after previous until the list count reaches m_MaxGroundNum,
    /// recursing once per cell. Each new cell sits one cell length ahead of previous, along
    /// previous's direction. It may turn, and it is linked both ways with previous. Returns false
    /// only when this step adds nothing.
    /// </summary>
    private bool CreateNextCell(GroundCell previous, int groundCount) {
        if (groundCount == m_MaxGroundNum) {
            return false;
        }

        GroundCell nextCell = new GroundCell(Vector3.zero, enDirType.North, enGroundType.Run);
        // The new cell continues from the centre of the previous cell. After a North cell at z 20
        // with m_groundOffset 10, it is at z 30. The new cell's own direction only affects where
        // the cell after it goes.
        Vector3 nextGroundPosition = previous.GroundPosition;
        nextGroundPosition.y = m_groundBaseYHight;
        switch (previous.GroundDirection) {
            case enDirType.North:
                nextGroundPosition.z += m_groundOffset;
                break;
            case enDirType.South:
                nextGroundPosition.z -= m_groundOffset;
                break;
            case enDirType.East:
                nextGroundPosition.x += m_groundOffset;
                break;
            case enDirType.West:
                nextGroundPosition.x -= m_groundOffset;
                break;
        }

        nextCell.GroundPosition = nextGroundPosition;
        nextCell.GroundDirection = previous.GroundDirection;
        // groundCount is the list size, not a position on the track. Cells appended while the list
        // holds fewer than three never turn, and later cells turn with 35% chance.
        bool chanceToTurn = groundCount > 2 ? Random.Range(0.0f, 1.0f) < 0.35f : false;
        if (chanceToTurn) {

            float currentTurn = Random.Range(-1.0f, 1.0f);
            // With random turns off, the side alternates. From the initial −0.5, the first turn
            // uses 0.5 (West when heading North) and the second uses −0.5. m_lastTurnDir flips on
            // every turn, whatever the heading, and CreatePlayer does not reset it.
            if (!IsRandomLGround) {
                currentTurn = m_lastTurnDir > 0 ? -0.5f : 0.5f;
                m_lastTurnDir *= -1;
            }

            // A turn from North goes East or West, and a turn from East or West always goes back
            // to North. The track starts North, so generated cells never head South.
            switch (nextCell.GroundDirection) {
                case enDirType.North:
                    nextCell.GroundDirection = currentTurn < 0 ? enDirType.East : enDirType.West;
                    break;
                case enDirType.South:
                    nextCell.GroundDirection = currentTurn < 0 ? enDirType.West : enDirType.East;
                    break;
                case enDirType.East:
                    nextCell.GroundDirection = currentTurn < 0 ? enDirType.North : enDirType.North;
                    break;
                case enDirType.West:
                    nextCell.GroundDirection = currentTurn < 0 ? enDirType.North : enDirType.North;
                    break;
            }
        }

        // previous points forward to the new cell on the side of previous's direction, and the new
        // cell points back on the opposite side. CreateCellModel reads that back link to tell a
        // straight piece from a corner.
        if (previous.GroundDirection == enDirType.North) {
            previous.NeighbourN = nextCell;
            nextCell.NeighbourS = previous;
        }
        if (previous.GroundDirection == enDirType.South) {
            previous.NeighbourS = nextCell;
            nextCell.NeighbourN = previous;
        }
        if (previous.GroundDirection == enDirType.East) {
            previous.NeighbourE = nextCell;
            nextCell.NeighbourW = previous;
        }
        if (previous.GroundDirection == enDirType.West) {
            previous.NeighbourW = nextCell;
            nextCell.NeighbourE = previous;
        }

        m_grounds.Add(nextCell);
        // Recursion depth equals the number of cells added in one call, which reaches
        // m_MaxGroundNum on the first build.
        CreateNextCell(nextCell, groundCount + 1);
        return true;
    }

    private void CreateScenery(GroundCell groundCell) {
    }

    /// <summary>
    /// Turns some straight Run cells into obstacles. A cell qualifies only when both its forward
    /// and back neighbours exist and face its own direction. So corners, the cell just before a
    /// corner and the newest cell of a batch (no forward link yet) stay plain. A qualifying cell
    /// changes with 90% chance, half into a hole and half into a ledge on a random side.
    /// </summary>
    private void CreateObstacle(GroundCell groundCell) {
        if (groundCell.GroundType == enGroundType.Run) {
            if (groundCell.GroundDirection == enDirType.North || groundCell.GroundDirection == enDirType.South) {
                if (groundCell.NeighbourN != null && groundCell.NeighbourS != null && groundCell.NeighbourN.GroundDirection == groundCell.GroundDirection && groundCell.NeighbourS.GroundDirection == groundCell.GroundDirection && Random.Range(0.0f, 1.0f) > 0.1f) {

                    int type = Random.Range(0, 2);
                    // On North or South cells the theme follows the type draw: a ledge gets Stone
                    // and a hole gets Bridge, which CreateCellModel turns into IGroundHoleB.
                    groundCell.GroundTheme = type == 1 ? enGroundTheme.Stone : enGroundTheme.Bridge;

                    switch (type) {
                        case 1:
                            groundCell.GroundType = Random.Range(0.0f, 1.0f) >= 0.5f ? enGroundType.LedgeLeft : enGroundType.LedgeRight;
                            break;
                        case 0:
                            groundCell.GroundType = enGroundType.JumpObstacle;
                            groundCell.GroundPosition.y = m_groundBaseYHight;
                            break;
                    }
                }
            }
            // East and West cells get the same type draw but keep the constructor's Stone theme,
            // so their holes use IGroundHoleA.
            if (groundCell.GroundDirection == enDirType.East || groundCell.GroundDirection == enDirType.West) {
                if (groundCell.NeighbourE != null && groundCell.NeighbourW != null && groundCell.NeighbourE.GroundDirection == groundCell.GroundDirection && groundCell.NeighbourW.GroundDirection == groundCell.GroundDirection && Random.Range(0.0f, 1.0f) > 0.1f) {

                    int type = Random.Range(0, 2);
                    switch (type) {
                        case 1:
                            groundCell.GroundType = Random.Range(0.0f, 1.0f) >= 0.5f ? enGroundType.LedgeLeft : enGroundType.LedgeRight;
                            break;
                        case 0:
                            groundCell.GroundType = enGroundType.JumpObstacle;
                            groundCell.GroundPosition.y = m_groundBaseYHight;
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Instantiates the prefab and rotation matching a cell's type, theme and direction, parents it
    /// under this object and stores it in GroundModel. It must run after CreateNextCell has linked
    /// the whole batch and after CreateObstacle has set the type.
    /// </summary>
    private void CreateCellModel(GroundCell groundCell) {
        GameObject model = null;
        Quaternion rotation = Quaternion.identity;

        switch (groundCell.GroundType) {
            case enGroundType.JumpObstacle:
                if (groundCell.GroundTheme == enGroundTheme.Stone) {
                    model = IGroundHoleA;
                }
                if (groundCell.GroundTheme == enGroundTheme.Bridge) {
                    model = IGroundHoleB;
                }

                if (groundCell.GroundDirection == enDirType.North || groundCell.GroundDirection == enDirType.South) {
                    rotation = Quaternion.Euler(0, 0, 0);
                }

                if (groundCell.GroundDirection == enDirType.East || groundCell.GroundDirection == enDirType.West) {
                    rotation = Quaternion.Euler(0, 90, 0);
                }

                break;

            // Both themes use IGroundBroken, and only the rotation depends on direction.
            // LedgeRight uses the rotation LedgeLeft uses for the opposite heading: North left is
            // 0°, North right is 180°.
            case enGroundType.LedgeLeft:
                switch (groundCell.GroundDirection) {
                    case enDirType.North:
                        switch (groundCell.GroundTheme) {
                            case enGroundTheme.Stone:
                                model = IGroundBroken;
                                rotation = Quaternion.Euler(0, 0, 0);
                                break;
                            case enGroundTheme.Bridge:
                                model = IGroundBroken;
                                rotation = Quaternion.Euler(0, 0, 0);
                                break;
                        }
                        break;
                    case enDirType.South:
                        switch (groundCell.GroundTheme) {
                            case enGroundTheme.Stone:
                                model = IGroundBroken;
                                rotation = Quaternion.Euler(0, 180, 0);
                                break;
                            case enGroundTheme.Bridge:
                                model = IGroundBroken;
                                rotation = Quaternion.Euler(0, 180, 0);
                                break;
                        }
                        break;
                    case enDirType.East:
                        switch (groundCell.GroundTheme) {
                            case enGroundTheme.Stone:
                                model = IGroundBroken;
                                rotation = Quaternion.Euler(0, 90, 0);
                                break;
                            case enGroundTheme.Bridge:
                                model = IGroundBroken;
                                rotation = Quaternion.Euler(0, 90, 0);
                                break;
                        }
                        break;
                    case enDirType.West:
                        switch (groundCell.GroundTheme) {
                            case enGroundTheme.Stone:
                                model = IGroundBroken;
                                rotation = Quaternion.Euler(0, 270, 0);
                                break;
                            case enGroundTheme.Bridge:
                                model = IGroundBroken;
                                rotation = Quaternion.Euler(0, 270, 0);
                                break;
                        }
                        break;
                }
                break;

            case enGroundType.LedgeRight:
                switch (groundCell.GroundDirection) {
                    case enDirType.North:
                        switch (groundCell.GroundTheme) {
                            case enGroundTheme.Stone:
                                model = IGroundBroken;
                                rotation = Quaternion.Euler(0, 180, 0);
                                break;
                            case enGroundTheme.Bridge:
                                model = IGroundBroken;
                                rotation = Quaternion.Euler(0, 180, 0);
                                break;
                        }
                        break;
                    case enDirType.South:
                        switch (groundCell.GroundTheme) {
                            case enGroundTheme.Stone:
                                model = IGroundBroken;
                                rotation = Quaternion.Euler(0, 0, 0);
                                break;
                            case enGroundTheme.Bridge:
                                model = IGroundBroken;
                                rotation = Quaternion.Euler(0, 0, 0);
                                break;
                        }
                        break;
                    case enDirType.East:
                        switch (groundCell.GroundTheme) {
                            case enGroundTheme.Stone:
                                model = IGroundBroken;
                                rotation = Quaternion.Euler(0, 270, 0);
                                break;
                            case enGroundTheme.Bridge:
                                model = IGroundBroken;
                                rotation = Quaternion.Euler(0, 270, 0);
                                break;
                        }
                        break;
                    case enDirType.West:
                        switch (groundCell.GroundTheme) {
                            case enGroundTheme.Stone:
                                model = IGroundBroken;
                                rotation = Quaternion.Euler(0, 90, 0);
                                break;
                            case enGroundTheme.Bridge:
                                model = IGroundBroken;
                                rotation = Quaternion.Euler(0, 90, 0);
                                break;
                        }
                        break;
                }
                break;

            // Chooses a straight or corner piece by which back link is set. For a North cell, a
            // South neighbour means it was reached heading North, so it gets a straight piece. A
            // West or East neighbour means it was reached heading East or West, so it gets a
            // corner rotated by side. The forward link is never among the sides tested, so it does
            // not interfere.
            case enGroundType.Run:
                switch (groundCell.GroundDirection) {
                    case enDirType.North:
                        if (groundCell.NeighbourS != null) {
                            model = groundCell.GroundTheme == enGroundTheme.Stone ? IGroundA : IGroundB;
                            rotation = Quaternion.Euler(0, 0, 0);
                        }
                        if (groundCell.NeighbourW != null) {
                            model = groundCell.GroundTheme == enGroundTheme.Stone ? LGroundA : LGroundB;
                            rotation = Quaternion.Euler(0, 270, 0);
                        }
                        if (groundCell.NeighbourE != null) {
                            model = groundCell.GroundTheme == enGroundTheme.Stone ? LGroundA : LGroundB;
                            rotation = Quaternion.Euler(0, 0, 0);
                        }
                        break;
                    case enDirType.South:
                        if (groundCell.NeighbourN != null) {
                            model = groundCell.GroundTheme == enGroundTheme.Stone ? IGroundA : IGroundB;
                            rotation = Quaternion.Euler(0, 0, 0);
                        }
                        if (groundCell.NeighbourW != null) {
                            model = groundCell.GroundTheme == enGroundTheme.Stone ? LGroundA : LGroundB;
                            rotation = Quaternion.Euler(0, 270, 0);
                        }
                        if (groundCell.NeighbourE != null) {
                            model = groundCell.GroundTheme == enGroundTheme.Stone ? LGroundA : LGroundB;
                            rotation = Quaternion.Euler(0, 90, 0);
                        }
                        break;
                    case enDirType.East:
                        if (groundCell.NeighbourW != null) {
                            model = groundCell.GroundTheme == enGroundTheme.Stone ? IGroundA : IGroundB;
                            rotation = Quaternion.Euler(0, 90, 0);
                        }
                        if (groundCell.NeighbourS != null) {
                            model = groundCell.GroundTheme == enGroundTheme.Stone ? LGroundA : LGroundB;
                            rotation = Quaternion.Euler(0, 90, 0);
                        }
                        break;
                    case enDirType.West:
                        if (groundCell.NeighbourE != null) {
                            model = groundCell.GroundTheme == enGroundTheme.Stone ? IGroundA : IGroundB;
                            rotation = Quaternion.Euler(0, 270, 0);
                        }
                        if (groundCell.NeighbourS != null) {
                            model = groundCell.GroundTheme == enGroundTheme.Stone ? LGroundA : LGroundB;
                            rotation = Quaternion.Euler(0, 180, 0);
                        }
                        break;
                }
                break;
        }
        // If no case matched, no object is made and GroundModel stays null.
        if (model != null) {
            GameObject groundModel = (GameObject) Instantiate(model, groundCell.GroundPosition, rotation);
            groundModel.transform.parent = transform;
            groundCell.GroundModel = groundModel;
        }
    }

    /// <summary>
    /// With 75% chance per cell, places two to six zombies along a straight plain cell. Each one is
    /// added to the cell's list so the cell owns it.
    /// </summary>
    private void CreateZombies(GroundCell groundCell) {
        string name = groundCell.GroundModel.name;
        // Unity names instances after their prefab plus "(Clone)", so this matches only models
        // instantiated from prefabs with these names. Other models get no zombies.
        if (name.Equals("I-Ground-A(Clone)") || name.Equals("I-Ground-B(Clone)")) {
            if (Random.Range(0.0f, 1.0f) > 0.25f) {
                int zombieCount = Random.Range(1, 6);

                float startTurn = 0.5f;
                // The bound is inclusive, so the loop runs zombieCount + 1 times. The integer
                // Random.Range(1, 6) yields 1 to 5, which gives 2 to 6 zombies per tile.
                for (int i = 0; i <= zombieCount; i++) {
                    // The integer overload of Random.Range excludes its maximum, so turn is −1 or
                    // 0. Each zombie stands either on the centre line or 0.8 toward negative x or
                    // z.
                    float turn = Random.Range(-1, 1);

                    Vector3 zombiePositionVariant = Vector3.zero;

                    if (groundCell.GroundDirection == enDirType.North ||
                        groundCell.GroundDirection == enDirType.South) {
                        zombiePositionVariant.x = turn * 0.8f;
                    }

                    if (groundCell.GroundDirection == enDirType.East ||
                        groundCell.GroundDirection == enDirType.West) {
                        zombiePositionVariant.z = turn * 0.8f;
                    }

                    Vector3 zombiePosition = groundCell.GroundPosition;
                    zombiePosition.y = m_zombieHeight;
                    // This spreads zombieCount + 1 zombies evenly from one end of the tile to the
                    // other. With m_groundOffset 10 and zombieCount 4, the offsets are −5, −2.5, 0,
                    // 2.5 and 5.
                    float zOffset = i * m_groundOffset / zombieCount - m_groundOffset / 2;

                    switch (groundCell.GroundDirection) {
                        case enDirType.North:
                            zombiePosition.z += zOffset;
                            break;
                        case enDirType.South:
                            zombiePosition.z -= zOffset;
                            break;
                        case enDirType.East:
                            zombiePosition.x += zOffset;
                            break;
                        case enDirType.West:
                            zombiePosition.x -= zOffset;
                            break;
                    }
                    // Picks one of the three zombie prefabs with equal chance.
                    var index = Random.Range(0, 3);
                    var zombie = m_Zombie;
                    if (index == 1) {
                        zombie = m_Zombie2;
                    } else if (index == 2) {
                        zombie = m_Zombie3;
                    }
                    // Yaw is 360 / (startTurn + 0.5), and startTurn grows by 0.1 per zombie: 360°
                    // for the first, about 327° for the second and 300° for the third.
                    GameObject zombieObject = (GameObject) Instantiate(zombie,
                        zombiePosition + zombiePositionVariant, Quaternion.Euler(0.0f, 360f / (startTurn + 0.5f), 0.0f));
                    zombieObject.transform.parent = transform;

                    groundCell.m_zombies.Add(zombieObject);
                    startTurn += 0.1f;
                }
            }
        }
    }

    /// <summary>
    /// With 75% chance, lays a short line of coins in one lane, from the cell's centre forward
    /// along the run, and records them in the cell's list.
    /// </summary>
    private void CreateCoins(GroundCell groundCell) {
        if (Random.Range(0.0f, 1.0f) > 0.25f) {
            // −1 or 0, as with zombies, which gives a lane at −0.8 or the centre. On North or East
            // ledge cells it is forced to the side the player must lean toward to pass the ledge,
            // so the coins mark the safe lane.
            float turn = Random.Range(-1, 1);
            if (groundCell.GroundType == enGroundType.LedgeLeft && groundCell.GroundDirection == enDirType.North) {
                turn = -1;
            }
            if (groundCell.GroundType == enGroundType.LedgeRight && groundCell.GroundDirection == enDirType.North) {
                turn = 1;
            }
            if (groundCell.GroundType == enGroundType.LedgeLeft && groundCell.GroundDirection == enDirType.East) {
                turn = 1;
            }
            if (groundCell.GroundType == enGroundType.LedgeRight && groundCell.GroundDirection == enDirType.East) {
                turn = -1;
            }

            Vector3 position = Vector3.zero;

            if (groundCell.GroundDirection == enDirType.North ||
                groundCell.GroundDirection == enDirType.South) {
                position.x = turn * 0.8f;
            }

            if (groundCell.GroundDirection == enDirType.East ||
                groundCell.GroundDirection == enDirType.West) {
                position.z = turn * 0.8f;
            }

            // currentPlace steps 0.5, 0.6 and so on while it stays below 1. It is a fraction of
            // the cell's length.
            float currentPlace = 0.5f;
            while (currentPlace < 1) {
                Vector3 coinPosition = groundCell.GroundPosition;
                coinPosition.y = m_coinHeight;
                // With m_groundOffset 10, fractions 0.5 to 0.9 give offsets of 0 to 4 from the
                // centre. These point forward in the cell's direction, since the South and West
                // cases subtract.
                float zOffset2 = currentPlace * m_groundOffset - m_groundOffset / 2;

                switch (groundCell.GroundDirection) {
                    case enDirType.North:
                        coinPosition.z += zOffset2;
                        break;
                    case enDirType.South:
                        coinPosition.z -= zOffset2;
                        break;
                    case enDirType.East:
                        coinPosition.x += zOffset2;
                        break;
                    case enDirType.West:
                        coinPosition.x -= zOffset2;
                        break;
                }

                // Only cells other than JumpGap and JumpObstacle get coin objects.
                if (groundCell.GroundType == enGroundType.JumpGap ||
                    groundCell.GroundType == enGroundType.JumpObstacle) {
                    coinPosition.y += 0.5f + Mathf.Sin(currentPlace * 10.0f) * 0.1f;

                    if (groundCell.GroundDirection == enDirType.North) {
                        coinPosition.z -= m_groundOffset / 5.0f;
                    }
                    if (groundCell.GroundDirection == enDirType.East) {
                        coinPosition.x -= m_groundOffset / 5.0f;
                    }
                }
                else {
                    // Yaw is 360 / (currentPlace + 0.5): 360° for the first coin and 300° at 0.7.
                    GameObject coin = (GameObject) Instantiate(m_GoldCoin, coinPosition + position,
                        Quaternion.Euler(0.0f, 360f / (currentPlace + 0.5f), 0.0f));
                    coin.transform.parent = transform;

                    groundCell.m_coins.Add(coin);
                }

                currentPlace += 0.1f;
            }
        }
    }

    /// <summary>
    /// Collects every coin within 0.8 of the avatar's collider child, on all live cells. Each one
    /// plays the coin sound, is destroyed and adds one to the counter that DoRagDoll saves.
    /// </summary>
    private void UpdateCoins() {
        if (m_player == null) {
            return;
        }
        for (int i = 0; i < m_grounds.Count; i++) {
            // Iterates backward so RemoveAt(j) does not skip the next coin.
            for (int j = m_grounds[i].m_coins.Count - 1; j >= 0; j--) {
                if (Vector3.Distance(m_grounds[i].m_coins[j].transform.position, m_playerColider.transform.position) <
                    0.8f) {
                    AudioSource.PlayClipAtPoint(m_coinAudioClip, m_player.transform.position);
                    Destroy(m_grounds[i].m_coins[j]);
                    m_grounds[i].m_coins.RemoveAt(j);
                    m_coinsCollected++;
                }
            }
        }
    }

    /// <summary>
    /// Any zombie within 0.5 of the collider kills the player through DoRagDoll.
    /// </summary>
    private void UpdateZombies() {
        if (m_player == null) {
            return;
        }
        for (int i = 0; i < m_grounds.Count; i++) {
            for (int j = m_grounds[i].m_zombies.Count - 1; j >= 0; j--) {
                if (Vector3.Distance(m_grounds[i].m_zombies[j].transform.position, m_playerColider.transform.position) <
                    0.5f) {
                    DoRagDoll(false, false, null);
                    // Leaves only this cell's loop, so later cells are still checked. DoRagDoll
                    // returns at once after the ragdoll exists.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Spawns the avatar with the texture chosen by UtilTools.CurrModel and aims the follow camera
    /// at m_LookAt. It resets all run state so the player starts in the middle of m_grounds[0],
    /// facing North, and restarts the camera's audio. CreateGround must have run first.
    /// </summary>
    public void CreatePlayer() {
        UtilTools.readCoin();
        m_player = (GameObject) Instantiate(m_playerPrefabs);
        m_player.transform.FindChild("texture").renderer.material.mainTexture =
            m_playerTexture[UtilTools.CurrModel];

        SmoothFollow followScript = (SmoothFollow) Camera.main.GetComponent(typeof (SmoothFollow));
        followScript.target = m_LookAt.transform;

        look = m_player.transform.FindChild("look");

        Vector3 lookAt = look.position;
        m_LookAt.transform.position = lookAt;
        m_lookBaseY = lookAt.y + 0.5f;

        m_playerGround = m_grounds[0];
        m_playerDirection = enDirType.North;
        m_playerNextDirection = enDirType.North;
        m_previousGroundDirection = enDirType.North;
        m_playerSpeed = m_playerStartSpeed;
        // Half a cell in puts the start position at the centre of the first cell, where
        // placeOffset is 0.
        m_playerGroundOffset = m_groundOffset / 2.0f;
        m_playerSideOffset = 0;
        m_playerGroundWidth = 0;
        m_playerJumpOffset = -1;
        m_playerJumpYValue = 0;
        m_playerSlide = 0;
        m_scoreInt = 0;
        // With m_groundOffset 10, the first score shown is 5 − 15 = −10, and it reaches 0 after 10
        // more units.
        m_scoreCheckInt = -15;
        m_playerStumble = 0;
        // The coin counter starts from the saved total read above, so new coins add to it and
        // DoRagDoll writes the sum back.
        m_coinsCollected = UtilTools.Coin;
        m_TryAgainButton.SetActive(false);

        // Coin and zombie distances are measured from this child of the Bip001 bone, so they
        // follow the animated body rather than the root.
        m_playerColider = m_player.transform.FindChild("Bip001").FindChild("colider").gameObject;

        IsPause = false;
        IsOver = false;

        Camera.main.audio.Stop();
        Camera.main.audio.Play();
    }

    /// <summary>
    /// Runs one frame of the player in order: input, speed, progress, moving to the next cell,
    /// death checks for holes, ledges and missed turns, then position, facing and lean. Returns at
    /// once when m_player is null.
    /// </summary>
    public void UpdatePlayer() {

        if (m_player == null) {
            return;
        }
        Vector3 lookAt = look.position;
        m_LookAt.transform.position = new Vector3(lookAt.x, m_lookBaseY, lookAt.z);

        if (Input.GetKeyDown(KeyCode.LeftArrow)) {
            ChangePlayerDir(enChangeDir.Left);
        }
        if (Input.GetKeyDown(KeyCode.RightArrow)) {
            ChangePlayerDir(enChangeDir.Right);
        }
        if (Input.GetKeyDown(KeyCode.UpArrow)) {
            PlayerJump();
        }

        // The clamp keeps the speed between 8 and 25, and the run animation plays at a tenth of
        // the speed.
        m_playerSpeed += Time.deltaTime * 0.2f;
        m_playerSpeed = Mathf.Clamp(m_playerSpeed, 8.0f, 25.0f);

        m_player.animation["mode Run"].speed = m_playerSpeed * 0.1f;

        // The run animation resumes only when the player is not jumping and m_playerSlide is 0 or
        // less.
        if (m_playerJumpOffset <= -1 && m_playerSlide <= 0 && !m_player.animation.IsPlaying("mode Run"))
            m_player.animation.CrossFade("mode Run");
        if (m_playerStumble > 0) {
            m_playerStumble -= Time.deltaTime * 2.0f;

            Camera.main.transform.Rotate(Vector3.up, Random.Range(m_playerStumble * -5.0f, m_playerStumble * 5.0f));
        }

        // A stumble cuts the forward gain to a quarter. At speed 12 and 0.02 s per frame, progress
        // grows by 0.24 per frame, or 0.06 while stumbling.
        m_playerGroundOffset += Time.deltaTime * (m_playerStumble > 0 ? m_playerSpeed / 4.0f : m_playerSpeed);
        // The score counts whole units run: the banked total plus the truncated progress in this
        // cell.
        m_scoreInt = (int) m_playerGroundOffset + m_scoreCheckInt;
        m_scoreLabel.text = m_scoreInt.ToString();
        m_CoinLabel.text = m_coinsCollected.ToString();

        // At the end of a cell, the score so far is banked and progress restarts at 0. The player
        // then moves to the neighbour on the side of the current cell's direction, which is the
        // forward link CreateNextCell made.
        if (m_playerGroundOffset >= m_groundOffset) {
            m_scoreCheckInt = m_scoreInt;
            m_playerGroundOffset = 0;
            m_previousGroundDirection = m_playerGround.GroundDirection;

            switch (m_playerGround.GroundDirection) {
                case enDirType.North:
                    m_playerGround = m_playerGround.NeighbourN;
                    break;
                case enDirType.South:
                    m_playerGround = m_playerGround.NeighbourS;
                    break;
                case enDirType.East:
                    m_playerGround = m_playerGround.NeighbourE;
                    break;
                case enDirType.West:
                    m_playerGround = m_playerGround.NeighbourW;
                    break;
            }
        }

        // A missing forward link, at the end of the chain, sends the player back to the first
        // listed cell, facing North.
        if (m_playerGround == null) {
            m_playerGround = m_grounds[0];
            m_playerDirection = enDirType.North;
            m_playerNextDirection = enDirType.North;
            m_previousGroundDirection = enDirType.North;
        }

        // Marks the cell so trimming can remove it once the player has moved past it.
        m_playerGround.Visited = true;

        // Standing on a hole between 48% and 51% of the cell, while not jumping and not stumbling,
        // counts as a fall: DoRagDoll with no upward push.
        if (m_playerGround.GroundType == enGroundType.JumpObstacle && m_playerJumpOffset <= -1) {
            if (m_playerGroundOffset / m_groundOffset >= 0.48f && m_playerGroundOffset / m_groundOffset <= 0.51f &&
                m_playerStumble <= 0) {
                DoRagDoll(false, false, null);
            }
        }

        // A left ledge is passed only by leaning left, to a side offset below −0.05, through the
        // middle fifth of the cell (40% to 60%).
        if (m_playerGround.GroundType == enGroundType.LedgeLeft) {
            if (m_playerSideOffset >= -0.05f && m_playerGroundOffset / m_groundOffset >= 0.4f && m_playerGroundOffset / m_groundOffset <= 0.6f) {
                DoRagDoll(false, false, null);
            }
        }

        // The mirror case: the lean must stay above 0.05.
        if (m_playerGround.GroundType == enGroundType.LedgeRight) {
            if (m_playerSideOffset <= 0.05f && m_playerGroundOffset / m_groundOffset >= 0.4f && m_playerGroundOffset / m_groundOffset <= 0.6f) {
                DoRagDoll(false, false, null);
            }
        }

        // This holds from mid-cell on a corner, meaning a cell whose direction differs from the
        // last one left. A pending turn is applied here and marks the corner as handled, so the
        // check does not repeat.
        if (m_playerGroundOffset / m_groundOffset >= 0.5f &&
            m_previousGroundDirection != m_playerGround.GroundDirection) {
            if (m_playerDirection != m_playerNextDirection) {
                m_playerDirection = m_playerNextDirection;
                m_previousGroundDirection = m_playerGround.GroundDirection;
            }

            // If the facing still differs from the corner's direction, the player made no turn or
            // the wrong one. The player then dies with an upward push, whether jumping or not.
            if (m_playerDirection != m_playerGround.GroundDirection) {
                if (m_playerJumpOffset > -1)
                    DoRagDoll(true, false, null);
                else
                    DoRagDoll(true, false, null);
            }
        }

        Vector3 position = m_playerGround.GroundPosition;
        // The ratio and the multiplication cancel, so this is the progress minus half a cell: −5
        // at the start of a cell and +5 at its end when m_groundOffset is 10. At progress 0.5 it
        // is 0, the cell centre, so switching axis at mid-corner does not move the avatar
        // sideways.
        float placeOffset = ((m_playerGroundOffset / m_groundOffset) * m_groundOffset) - m_groundOffset / 2;

        // Facing follows m_playerDirection, not the cell's direction. On a corner, the avatar
        // keeps running the old way until the turn is applied at mid-cell.
        if (m_playerDirection == enDirType.North) {
            m_player.transform.rotation = Quaternion.Euler(0, 0, 0);
            m_LookAt.transform.rotation = Quaternion.Euler(0, 0, 0);
            position.z += placeOffset;
        }
        else if (m_playerDirection == enDirType.South) {
            m_player.transform.rotation = Quaternion.Euler(0, 180, 0);
            m_LookAt.transform.rotation = Quaternion.Euler(0, 180, 0);
            position.z -= placeOffset;
        }
        else if (m_playerDirection == enDirType.East) {
            m_player.transform.rotation = Quaternion.Euler(0, 90, 0);
            m_LookAt.transform.rotation = Quaternion.Euler(0, 90, 0);
            position.x += placeOffset;
        }
        else if (m_playerDirection == enDirType.West) {
            m_player.transform.rotation = Quaternion.Euler(0, -90, 0);
            m_LookAt.transform.rotation = Quaternion.Euler(0, -90, 0);
            position.x -= placeOffset;
        }

        m_player.animation["mode Jump1"].speed = m_playerSpeed * 0.15f;

        position.y = m_playerBaseYHight;
        // The jump phase falls each frame, while the root transform's height stays at
        // m_playerBaseYHight throughout.
        if (m_playerJumpOffset > -1) {
            m_playerJumpOffset -= Time.deltaTime * m_playerJumpBaseOffet;
            m_playerJumpYValue += m_playerJumpOffset;
        }
        m_player.transform.position = position;

        // Device tilt steers only while the player is on the ground.
        if (m_playerJumpOffset <= -1) {
            m_playerSideOffset += Input.acceleration.x * 0.48f;
        }
        m_playerSideOffset = Mathf.Clamp(m_playerSideOffset, -1.2f, 1.2f);
        // The lean is clamped to ±1.2 and then eased toward 0 by a factor of 2 × deltaTime per
        // frame. Without steady tilt, the avatar drifts back to the centre line.
        m_playerSideOffset = Mathf.Lerp(m_playerSideOffset, 0.0f, Time.deltaTime * 2.0f);
        // Translate uses local space by default, so the lean moves the avatar to its own right or
        // left whatever its facing. It is applied from the centre line each frame, since the
        // position was just set.
        m_player.transform.Translate(Vector3.right * m_playerSideOffset);
    }

    /// <summary>
    /// Detects that DoRagDoll has destroyed the avatar, and slides the game-over panel to the
    /// origin once.
    /// </summary>
    private void OnGUI() {
        if (m_player == null && !IsOver) {
            IsOver = true;
            TweenPosition.Begin(m_OverObject, 0.2f, Vector3.zero);
        }
    }

    /// <summary>
    /// Restarts a run in place: clears every cell and the ragdoll, rebuilds the track and avatar,
    /// and moves the game-over panel 1000 units along x.
    /// </summary>
    public void TryAgain() {
        DestroyAllObject();
        CreateGround();
        CreatePlayer();
        Vector3 position = m_OverObject.transform.position;
        position.x += 1000;
        TweenPosition.Begin(m_OverObject, 0.1f, position);
    }

    /// <summary>
    /// Destroys each cell's objects and model, newest first, and leaves m_grounds empty, which
    /// CreateGround needs.
    /// </summary>
    private void DestroyAllObject() {
        for (int i = m_grounds.Count - 1; i >= 0; i--) {
            if (m_grounds[i].m_deco.Count > 0) {
                for (int j = m_grounds[i].m_deco.Count - 1; j >= 0; j--) {
                    Destroy(m_grounds[i].m_deco[j]);
                }
                m_grounds[i].m_deco.Clear();
                m_grounds[i].m_deco.TrimExcess();
            }

            if (m_grounds[i].m_coins.Count > 0) {
                for (int j = m_grounds[i].m_coins.Count - 1; j >= 0; j--) {
                    Destroy(m_grounds[i].m_coins[j]);
                }
                m_grounds[i].m_coins.Clear();
                m_grounds[i].m_coins.TrimExcess();
            }

            if (m_grounds[i].m_zombies.Count > 0) {
                for (int j = m_grounds[i].m_zombies.Count - 1; j >= 0; j--) {
                    Destroy(m_grounds[i].m_zombies[j]);
                }
                m_grounds[i].m_zombies.Clear();
                m_grounds[i].m_zombies.TrimExcess();
            }

            Destroy(m_grounds[i].GroundModel);
            m_grounds.RemoveAt(i);
        }
        m_grounds.Clear();
        m_grounds.TrimExcess();
        m_grounds = new List<GroundCell>();

        // Once this Destroy completes, Unity's overloaded equality makes m_playerRagDoll compare
        // equal to null, which lets DoRagDoll run for the next death.
        Destroy(m_playerRagDoll);
    }

    /// <summary>
    /// Converts fractions of the screen to a pixel rectangle. (0.5, 0, 0.25, 0.1) on an 800 × 600
    /// screen gives x 400, y 0, width 200 and height 60.
    /// </summary>
    public static Rect screenRect(float tx, float ty, float tw, float th) {
        float x = tx*Screen.width;
        float y = ty*Screen.height;
        float w = tw*Screen.width;
        float h = th*Screen.height;
        return new Rect(x, y, w, h);
    }

    /// <summary>
    /// While paused, nothing moves. Coins, zombies and track upkeep run only while the avatar
    /// exists.
    /// </summary>
    private void Update() {
        if (IsPause) {
            return;
        }
        UpdatePlayer();
        if (m_player != null) {
            UpdateCoins();
            UpdateZombies();
            CreateNewGroundIfNeed(false);
        }
    }

    /// <summary>
    /// Sets the requested heading a quarter turn left or right of the current facing; it does not
    /// turn the avatar itself. Two presses before a corner do not add up: heading North, Left then
    /// Right leaves East.
    /// </summary>
    public void ChangePlayerDir(enChangeDir dir) {
        if (dir == enChangeDir.Left) {
            switch (m_playerDirection) {
                case enDirType.East:
                    m_playerNextDirection = enDirType.North;
                    break;
                case enDirType.North:
                    m_playerNextDirection = enDirType.West;
                    break;
                case enDirType.South:
                    m_playerNextDirection = enDirType.East;
                    break;
                case enDirType.West:
                    m_playerNextDirection = enDirType.South;
                    break;
            }
        }
        else if (dir == enChangeDir.Right) {
            switch (m_playerDirection) {
                case enDirType.East:
                    m_playerNextDirection = enDirType.South;
                    break;
                case enDirType.North:
                    m_playerNextDirection = enDirType.East;
                    break;
                case enDirType.South:
                    m_playerNextDirection = enDirType.West;
                    break;
                case enDirType.West:
                    m_playerNextDirection = enDirType.North;
                    break;
            }
        }
    }

    /// <summary>
    /// Ignored while a jump is in progress (phase above −1). Otherwise it starts the phase at 1,
    /// plays the jump sound at the avatar and crossfades into the jump animation.
    /// </summary>
    public void PlayerJump() {
        if (m_playerJumpOffset > -1) {
            return;
        }
        AudioSource.PlayClipAtPoint(m_jumpAudioClip, m_player.transform.position);
        m_playerJumpOffset = 1;
        m_playerJumpYValue = 0;
        m_player.animation.Stop();
        m_player.animation.CrossFade("mode Jump1");
    }

    /// <summary>
    /// Ends the run. It stops the camera music, plays this object's own AudioSource and records the
    /// score and coin total through UtilTools. It then replaces the avatar with a ragdoll posed
    /// like it and pushes the ragdoll along the last direction.
    /// </summary>
    private void DoRagDoll(bool upwardForce, bool IsLandMine, AudioClip clip) {
        // Destroy(m_player) takes effect only at the end of the frame, so a second death in the
        // same frame finds the ragdoll already made.
        if (m_player == null || m_playerRagDoll != null) {
            return;
        }
        Camera.main.audio.Stop();
        audio.Play();
        UtilTools.CheckAndSetScore(m_scoreInt);
        UtilTools.SaveCoin(m_coinsCollected);
        Vector3 position = m_player.transform.position;
        position.y += 0.25f;
        // Push values are 850 forward, plus 25 up when upwardForce is set. With IsLandMine, the
        // push becomes 850 × −0.25 = −212.5, backward, with 50 up.
        float forceX = 850.0f;
        float forceY = upwardForce ? 25.0f : 0.0f;
        if (IsLandMine) {
            forceX = forceX * -0.25f;
            forceY = 50f;
        }
        m_playerRagDoll = (GameObject) Instantiate(m_ragdollPrefab, position, m_player.transform.rotation);
        m_playerRagDoll.transform.FindChild("texture").renderer.material.mainTexture =
            m_playerTexture[UtilTools.CurrModel];
        // Copies the world position and rotation of each avatar transform onto the ragdoll
        // transform with the same name, comparing every pair, so the ragdoll starts in the
        // avatar's current pose.
        foreach (Transform t in m_playerRagDoll.GetComponentsInChildren(typeof (Transform))) {
            foreach (Transform t2 in m_player.GetComponentsInChildren(typeof (Transform))) {
                if (t.name == t2.name) {
                    t.position = t2.position;
                    t.rotation = t2.rotation;
                }
            }
        }
        // The force goes to the ragdoll's Bip001 rigidbody, along m_previousGroundDirection. There
        // is no South case, a direction the generated track never uses.
        switch (m_previousGroundDirection) {
            case enDirType.North:
                m_playerRagDoll.transform.Find("Bip001").rigidbody.AddForce(new Vector3(0.0f, forceY, forceX));
                break;
            case enDirType.East:
                m_playerRagDoll.transform.Find("Bip001").rigidbody.AddForce(new Vector3(forceX, forceY, 0.0f));
                break;
            case enDirType.West:
                m_playerRagDoll.transform.Find("Bip001").rigidbody.AddForce(new Vector3(-forceX, forceY, 0.0f));
                break;
        }
        // After this frame, m_player compares equal to null. That stops UpdatePlayer and lets
        // OnGUI show the game-over panel.
        Destroy(m_player);
    }

    #region easy touch

    /// <summary>
    /// Subscribes the touch handlers to EasyTouch's static events. Removing a handler that is not
    /// subscribed does nothing in C#, so removing them in both OnDisable and OnDestroy is harmless.
    /// </summary>
    private void OnEnable() {
        EasyTouch.On_TouchStart += OnTouchStart;
        EasyTouch.On_TouchUp += OnTouchEnd;
    }

    private void OnDestroy() {
        EasyTouch.On_TouchStart -= OnTouchStart;
        EasyTouch.On_TouchUp -= OnTouchEnd;
    }

    private void OnDisable() {
        // Unsubscribe
        EasyTouch.On_TouchStart -= OnTouchStart;
        EasyTouch.On_TouchUp -= OnTouchEnd;
    }

    /// <summary>
    /// Remembers where the touch began, for OnTouchEnd to compare against.
    /// </summary>
    public void OnTouchStart(Gesture gesture) {
        if (IsPause) {
            return;
        }
        m_easyTouchPos = gesture.position;
    }

    public void OnTouchDrag(Gesture gesture) {
    }

    /// <summary>
    /// Classifies a finished touch by its longer axis. Start minus end is positive in x for a swipe
    /// to the left, and negative in y for an upward swipe in screen coordinates. Left or right
    /// swipes turn and upward swipes jump. Downward swipes, and swipes no longer than
    /// m_TouchOffset, do nothing.
    /// </summary>
    public void OnTouchEnd(Gesture gesture) {
        if (IsPause) {
            return;
        }
        Vector3 currentPos = gesture.position;
        float xValue = m_easyTouchPos.x - currentPos.x;
        float yValue = m_easyTouchPos.y - currentPos.y;

        float xAbs = Mathf.Abs(xValue);
        float yAbs = Mathf.Abs(yValue);
        // With m_TouchOffset 50, a start of (300, 200) and an end of (150, 220) give xValue 150
        // and yValue −20. x dominates and exceeds 50, so this is a left turn.
        if (xAbs > yAbs) {
            if (xAbs > m_TouchOffset) {
                if (xValue > 0) {
                    ChangePlayerDir(enChangeDir.Left);
                }
                else {
                    ChangePlayerDir(enChangeDir.Right);
                }
            }
        }
        else {
            if (yAbs > m_TouchOffset) {
                if (yValue < 0) {
                    PlayerJump();
                }
            }
        }
    }

    #endregion easy touch

    #region button click

    /// <summary>
    /// Toggles pause, so a second press resumes. Ignored once the avatar is gone, so the game-over
    /// screen cannot be paused.
    /// </summary>
    public void OnPauseClick() {
        if (m_player == null) {
            return;
        }
        if (IsPause) {
            OnResumeClick();
            return;
        }
        TweenPosition.Begin(m_PauseObject, 0.2f, Vector3.zero);
        IsPause = true;
    }

    /// <summary>
    /// Slides the pause panel 1000 units along x from where it is and unpauses. Does nothing if not
    /// paused.
    /// </summary>
    public void OnResumeClick() {
        if (IsPause) {
            Vector3 position = m_PauseObject.transform.position;
            position.x += 1000;
            TweenPosition.Begin(m_PauseObject, 0.1f, position);
            IsPause = false;
        }
    }

    /// <summary>
    /// Calls sendHandlerMessage on the current Android activity through Unity's Java bridge, so
    /// this path needs an Android build. Then it loads the Loading scene with UtilTools.SceneName
    /// set to Main.
    /// </summary>
    public void GoToMain() {
        AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("sendHandlerMessage", 4);
        UtilTools.SceneName = "Main";
        Application.LoadLevel("Loading");
    }

    /// <summary>
    /// The same scene change as GoToMain, with SelectModel as the target and no Android call.
    /// </summary>
    public void GoToSelectModel() {
        UtilTools.SceneName = "SelectModel";
        Application.LoadLevel("Loading");
    }
    #endregion button click
}
