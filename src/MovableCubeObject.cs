/*
 * Animates a pushable cube on the stage grid using the state, time, cell and velocity fields it
 * inherits. In MOVE it slides from (cx − vx, cy − vy) to (cx, cy) over 8 frames. It then reads the
 * target cell from StageCellManager to decide whether to fall, flips the stage needles when switch
 * occupancy changes, and calls OnMoveComplete. In FALL, the floor bits of the cell choose how the
 * cube sinks and how the cell bits are rewritten, and the cube ends in STATIC. Both callbacks are
 * invoked without null checks, so they must be assigned before a move or a sink into a puddle
 * hole.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MovableCubeObject : CubeBase
{
    public static PoolManager<MovableCubeObject> Pool = null;
    
    /// <summary>
    /// The height at the start of a fall, used as the start of the fall interpolation.
    /// </summary>
    private float posY;
    public Action<int, int> OnMoveComplete;
    public Action<int, int> OnSunkComplete;

    void Start()
    {
    }
    /// <summary>
    /// Plays the sound and swaps the needles only when occupancy changes. For example, moving from
    /// one switch cell onto another keeps isOnSwitch true and does nothing.
    /// </summary>
    private void DoSwitchNeedle( bool bSwitch )
    {
        if (isOnSwitch != bSwitch)
        {
            AudioPlayer.PlaySe(Const.SE_FILL_HIT_SWITCH);

            MoreMountains.Tools.Singleton<LevelManager>.Instance.SwapStageNeedle();
        }

        isOnSwitch = bSwitch;
    }

    void Update()
    {
        if( state == CubeStates.MOVE )
        {
            time++;
            // Example: time 1 gives progress 0.125 and time 8 gives 1.0, the exact target cell.
            float progress = time / 8f;
            float nx = Mathf.Lerp(cx - vx, cx, progress);
            float ny = Mathf.Lerp(cy - vy, cy, progress);
            transform.localPosition = new Vector3( nx + OffsetCx, 0.5f, -(ny + OffsetCy) );

            if( time == 8 )
            {
                state = CubeStates.IDLE;
                time = 0;

                bool bIsOnSwitch = false;
                int nCellBinary = StageCellManager.GetCell(cx, cy);
                // The mask keeps only bits 8 to 15 of the cell value, which are compared below
                // against the floor constants.
                int nCellBinaryFloor = nCellBinary & 0x0000FF00;

                // The state is set to FALL before OnMoveComplete runs, so the callback can already
                // see the cube falling.
                if(
                    nCellBinaryFloor == BitFlags.BIT_STAGE_FLOOR_HOLE ||
                    nCellBinaryFloor == BitFlags.BIT_STAGE_FLOOR_HOLE_INF ||
                    nCellBinaryFloor == BitFlags.BIT_STAGE_FLOOR_PUDDLE_HOLE )
                {
                    Debug.Log("落下します");
                    posY = transform.localPosition.y;
                    state = CubeStates.FALL;
                    time = 0;
                }
                else if( nCellBinaryFloor == BitFlags.BIT_STAGE_FLOOR_NEEDLE_SWITCH )
                {
                    bIsOnSwitch = true;
                }
                // This also runs when the cube falls, so moving from a switch into a hole counts
                // as leaving the switch.
                DoSwitchNeedle(bIsOnSwitch);

                OnMoveComplete(cx, cy);
            }
        }
        
        // This is a separate if rather than an else, so the frame that switches to FALL also runs
        // the first fall step, with time going from 0 to 1.
        if( state == CubeStates.FALL )
        {
            time++;

            // The cell is read again every frame, so the branch taken follows the current floor
            // bits.
            int nCellBinary = StageCellManager.GetCell(cx, cy);
            int nCellBinaryFloor = nCellBinary & 0x0000FF00;
                
            if( nCellBinaryFloor == BitFlags.BIT_STAGE_FLOOR_HOLE )
            {
                // Mathf.Lerp clamps progress at 1, so the cube reaches posY − 1 at frame 30 and
                // holds there until the cell is rewritten at frame 35.
                float progress = time / 30f;
                float y = Mathf.Lerp(posY, posY - 1f, progress);
                transform.localPosition = new Vector3( cx + OffsetCx, y, -(cy + OffsetCy) );

                if( time == 35)
                {
                    Debug.Log("ここでええええ　cellBinary = " + nCellBinary);
                    // The floor byte is cleared before the new floor is written. Only NORMAL and
                    // STICKY cubes add a floor flag; other cube types leave the floor byte empty.
                    StageCellManager.RemoveFlag(cx, cy, 0x0000FF00);
                    //通常
                    if( cubeType == CubeType.NORMAL )
                    {
                        StageCellManager.AddFlag(cx, cy, BitFlags.BIT_STAGE_FLOOR_NORMAL);
                    }
                    else if( cubeType == CubeType.STICKY )
                    {
                        StageCellManager.AddFlag(cx, cy, BitFlags.BIT_STAGE_FLOOR_STICKY);
                        StageCellManager.AddFlag(cx, cy, colorBinary);
                    }
                    // Bits 24 to 27 are cleared as well once the cube has filled the hole.
                    StageCellManager.RemoveFlag(cx, cy, 0x0F000000);
                    state = CubeStates.STATIC;
                    time = 0;
                }
            }
            else if ( nCellBinaryFloor == BitFlags.BIT_STAGE_FLOOR_PUDDLE_HOLE )
            {
                float progress = time / 30f;
                float y = Mathf.Lerp(posY, posY - 1f, progress);
                transform.localPosition = new Vector3( cx + OffsetCx, y, -(cy + OffsetCy) );

                if( time == 35)
                {
                    StageCellManager.RemoveFlag(cx, cy, 0x0000FF00);
                    StageCellManager.RemoveFlag(cx, cy, 0x0F000000);
                    StageCellManager.AddFlag( cx, cy, BitFlags.BIT_STAGE_FLOOR_PUDDLE );
                    // nCellBinary was read before the RemoveFlag calls above, so this takes bits 0
                    // to 7 of the cell as they were before this frame's rewrite.
                    colorBinary = nCellBinary & 0x000000FF;
                    Debug.Log("色は colorBinary " + colorBinary );
                    
                    StageCellManager.AddFlag(cx, cy, colorBinary);
                    state = CubeStates.STATIC;
                    time = 0;

                    // The callback fires only for puddle holes, after the cell has been rewritten.
                    OnSunkComplete(cx, cy);
                }
            }
            else if (( nCellBinary & 0x0000FF00) == BitFlags.BIT_STAGE_FLOOR_HOLE_INF)
            {
                // The cube sinks 0.1 per frame with no lower limit.
                Vector3 pos = transform.localPosition;
                pos.y -= 0.1f;
                transform.localPosition = pos;


                // With time > 80, the cube is removed on frame 81, about 8.1 units below where it
                // started.
                if (time > 80)
                {
                    // Only the movable-rock flag is removed; the bottomless floor stays in the
                    // cell.
                    StageCellManager.RemoveFlag(cx, cy, BitFlags.BIT_STAGE_MOVABLE_ROCK);

                    state = CubeStates.STATIC;
                    time = 0;
                    MoreMountains.Tools.Singleton<LevelManager>.Instance.DeactiveTargetObject(this.gameObject);
                }
            }
        }
    }
}
