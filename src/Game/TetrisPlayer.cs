/*
 * Runs one falling-block board inside a TetrisGame parent. It tells the parent when rows clear and
 * when it tops out, and it stops once the parent's isGameOver is set. Awake must run before begin,
 * because Awake builds the cell sprites and the four piece sprites. begin clears the board and
 * spawns a piece. Update then moves the piece on key presses and lowers it one row every fallTime
 * seconds. The enabled flag of each cell's renderer is the board itself: fits reads it and land
 * writes it.
 */
using FrameWork;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// One falling-block board: a width × height grid of clones of its "block" sprite, where a shown sprite is a
    /// filled cell, and four "piece" blocks for the falling piece. SINGLE and PLAYER02 play with the arrow keys,
    /// PLAYER01 with A, D, W, S: left and right move, up rotates, down drops. A piece that cannot fall further is
    /// laid into the grid, full rows are cleared, and the next piece comes in at the top; a board where it cannot
    /// come in has topped out.
    /// </summary>
    public class TetrisPlayer : MonoBehaviour
    {
        // Cells (x, y) of the seven pieces: I, O, T, S, Z, J, L.
        static readonly int[][] pieces = new int[][]
        {
            new int[] { 0, 0, 1, 0, 2, 0, 3, 0 },
            new int[] { 0, 0, 1, 0, 0, 1, 1, 1 },
            new int[] { 0, 0, 1, 0, 2, 0, 1, 1 },
            new int[] { 0, 0, 1, 0, 1, 1, 2, 1 },
            new int[] { 1, 0, 2, 0, 0, 1, 1, 1 },
            new int[] { 0, 0, 1, 0, 2, 0, 0, 1 },
            new int[] { 0, 0, 1, 0, 2, 0, 2, 1 }
        };

        /// <summary>
        /// Picks the keys in Update: PLAYER01 uses A, D, W and S, and any other value uses the
        /// arrows. begin overwrites it.
        /// </summary>
        public PlayType playType = PlayType.SINGLE;
        /// <summary>
        /// Awake reads the grid size only once, so a later change leaves the cells at the old size
        /// and makes fits index past them.
        /// </summary>
        public int width = 10;
        public int height = 20;
        /// <summary>
        /// Seconds between automatic one-row drops.
        /// </summary>
        public float fallTime = 0.5f;
        public GameObject block;
        public TextMesh textLines;
        /// <summary>
        /// Rows cleared since begin. land adds to it before it passes this board to game.addLines.
        /// </summary>
        [HideInInspector]
        public int lines;

        TetrisGame game;
        /// <summary>
        /// x counts from the left and y from the bottom, matching the local position that makeBlock
        /// gives each clone.
        /// </summary>
        SpriteRenderer[,] cells;
        Transform[] pieceBlocks = new Transform[4];
        /// <summary>
        /// The current piece as four (x, y) offsets in eight ints, relative to the anchor (px, py).
        /// </summary>
        int[] shape;
        int px;
        int py;
        float fallTimer;
        /// <summary>
        /// False until begin and again after a top-out; Update does nothing while it is false.
        /// </summary>
        bool playing;

        void Awake()
        {
            game = GetComponentInParent<TetrisGame>();
            // The template stays hidden, and makeBlock activates each clone.
            block.SetActive(false);
            cells = new SpriteRenderer[width, height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    cells[x, y] = makeBlock(x + "_" + y, x, y).GetComponent<SpriteRenderer>();
                    // The clone stays active, so land fills a cell by enabling its renderer alone.
                    cells[x, y].enabled = false;
                }
            }
            for (int i = 0; i < 4; i++)
            {
                pieceBlocks[i] = makeBlock("piece" + i, 0, 0).transform;
                // Piece sprites stay hidden until draw places them after the first spawn.
                pieceBlocks[i].gameObject.SetActive(false);
            }
        }

        GameObject makeBlock(string name, int x, int y)
        {
            GameObject obj = Instantiate(block);
            obj.setParent(transform, false);
            obj.name = name;
            // One local unit per cell, so the board's transform scale sets the cell size.
            obj.transform.localPosition = new Vector3(x, y, 0);
            obj.SetActive(true);
            return obj;
        }

        public void begin(PlayType type)
        {
            playType = type;
            // Only the cells are reset here; the piece sprites keep their last position until
            // spawn draws them.
            foreach (SpriteRenderer cell in cells)
            {
                cell.enabled = false;
            }
            lines = 0;
            showLines();
            playing = true;
            spawn();
        }

        void Update()
        {
            // Once the parent reports the game over, both input and gravity stop on this board.
            if (!playing || game.isGameOver)
            {
                return;
            }
            bool first = playType == PlayType.PLAYER01;
            if (Input.GetKeyDown(first ? KeyCode.A : KeyCode.LeftArrow))
            {
                move(-1, this.Boot<BootStrap>().terisMoveSound);
            }
            if (Input.GetKeyDown(first ? KeyCode.D : KeyCode.RightArrow))
            {
                move(1, this.Boot<BootStrap>().terisMoveSound);
            }
            if (Input.GetKeyDown(first ? KeyCode.W : KeyCode.UpArrow))
            {
                rotate();
            }
            if (Input.GetKeyDown(first ? KeyCode.S : KeyCode.DownArrow))
            {
                // Hard drop: the piece goes down until the row below no longer fits, then lands at
                // once. The return skips gravity this frame, because land has already spawned the
                // next piece.
                while (fits(shape, px, py - 1))
                {
                    py--;
                }
                play(this.Boot<BootStrap>().terisDropSound);
                land();
                return;
            }
            fallTimer += Time.deltaTime;
            if (fallTimer >= fallTime)
            {
                fallTimer = 0;
                // Example: with fallTime 0.5 at 60 fps, the piece drops about every 30 frames.
                // Time past fallTime is lost, because the timer resets to 0.
                if (fits(shape, px, py - 1))
                {
                    py--;
                    draw();
                }
                else
                {
                    // When the piece is blocked below, it locks where it is, even right after a
                    // sideways move.
                    land();
                }
            }
        }

        void spawn()
        {
            // The table row is cloned so the current shape is its own array.
            shape = (int[])pieces[Random.Range(0, pieces.Length)].Clone();
            px = width / 2 - 1;
            py = height - 2;
            fallTimer = 0;
            // Top-out: when the new piece overlaps filled cells, the board stops and reports to
            // the parent. The piece sprites stay where they were last drawn.
            if (!fits(shape, px, py))
            {
                playing = false;
                game.playerOut(this);
                return;
            }
            draw();
        }

        bool fits(int[] s, int x, int y)
        {
            for (int i = 0; i < 8; i += 2)
            {
                int cx = x + s[i];
                int cy = y + s[i + 1];
                // The bounds are checked first, so cells is never indexed outside the grid.
                if (cx < 0 || cx >= width || cy < 0 || cy >= height || cells[cx, cy].enabled)
                {
                    return false;
                }
            }
            return true;
        }

        void move(int dx, SoundEvent sound)
        {
            if (fits(shape, px + dx, py))
            {
                px += dx;
                play(sound);
                draw();
            }
        }

        /// <summary>
        /// A quarter turn clockwise, kept at the lower left of the piece's box.
        /// </summary>
        void rotate()
        {
            int[] turned = new int[8];
            int minX = int.MaxValue;
            int minY = int.MaxValue;
            for (int i = 0; i < 8; i += 2)
            {
                turned[i] = shape[i + 1];
                turned[i + 1] = -shape[i];
                minX = Mathf.Min(minX, turned[i]);
                minY = Mathf.Min(minY, turned[i + 1]);
            }
            for (int i = 0; i < 8; i += 2)
            {
                turned[i] -= minX;
                turned[i + 1] -= minY;
            }
            // A turn that collides is refused and the piece keeps its shape; no sideways nudge is
            // tried.
            if (fits(turned, px, py))
            {
                shape = turned;
                play(this.Boot<BootStrap>().terisRotateSound);
                draw();
            }
        }

        void land()
        {
            for (int i = 0; i < 8; i += 2)
            {
                // These indices stay in range because fits accepted this position before landing.
                cells[px + shape[i], py + shape[i + 1]].enabled = true;
            }
            int cleared = 0;
            for (int y = 0; y < height; y++)
            {
                bool full = true;
                for (int x = 0; x < width; x++)
                {
                    full &= cells[x, y].enabled;
                }
                if (!full)
                {
                    continue;
                }
                // Every row from y upward takes the row above it, and the top row becomes empty.
                for (int above = y; above < height; above++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        cells[x, above].enabled = above + 1 < height && cells[x, above + 1].enabled;
                    }
                }
                cleared++;
                // The same y is checked again, because the row moved down into it may be full too.
                // Example: with full rows 0 and 1, row 1 drops to 0 and is cleared on the repeat.
                y--;
            }
            if (cleared > 0)
            {
                lines += cleared;
                showLines();
                play(this.Boot<BootStrap>().terisClearSound);
                // isGameOver is read after this call, so a game over set by the parent here stops
                // the next spawn.
                game.addLines(this);
            }
            if (!game.isGameOver)
            {
                spawn();
            }
        }

        void draw()
        {
            for (int i = 0; i < 4; i++)
            {
                pieceBlocks[i].gameObject.SetActive(true);
                // After the first draw, the piece sprites stay visible and are only moved.
                pieceBlocks[i].localPosition = new Vector3(px + shape[i * 2], py + shape[i * 2 + 1], 0);
            }
        }

        void showLines()
        {
            if (textLines != null)
            {
                textLines.text = lines.ToString();
            }
        }

        void play(SoundEvent sound)
        {
            // A null sound is skipped.
            if (sound != null)
            {
                sound.play();
            }
        }
    }
}
