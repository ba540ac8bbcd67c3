/*
 * Data shapes read from JSON. A level has a name, a size, its cells and a list of puzzle cell
 * indexes, and a pack holds a list of levels. Puzzle parts are keyed by string, each with a pins
 * text and the sprites that draw it, with position and scale.
 */
using System.Collections.Generic;

namespace Assets.Scripts
{
    public class JsonLevel
    {
        public string name;
        public int width;
        public int height;        
        public List<JsonCell> cells;
        public List<int> puzzleCellsIndexes;

        /// <summary>
        /// Width comes first: 8 wide and 7 high gives "8x7".
        /// </summary>
        public string StringSize { get { return width + "x" + height; } }
    }
   
    public class JsonLevelsPack
    {
        public List<JsonLevel> levels = new List<JsonLevel>();
    }

    public class JsonPuzzlePart
    {
        public string pins;
        public List<JsonPartSprite> partSprites = new List<JsonPartSprite>();
    }

    public class JsonPartSprite
    {
        public string name;
        public float posX;
        public float posY;
        public float posZ;
        public float spriteScaleX;
        public float spriteScaleY;
    }

    public class JsonPuzzleParts
    {
        public Dictionary<string, JsonPuzzlePart> dictionary = new Dictionary<string, JsonPuzzlePart>();
    }
   
}
