/*
 * Parses a guide step's layout strings into screen areas, images and texts. Resolve must run after
 * texture, text and area are set. It splits texture and text on '/' into items. Each item splits
 * off its last backslash segment as the image or text, and parses the rest as an AreaVO. AreaVO
 * places a rectangle relative to an anchor, using the static GraphicsWidth and GraphicsHeight
 * shared by every instance.
 */
using UnityEngine;

namespace Galletor.Hunter.Model.VO.Common
{

    public class GuideVO
    {
        public struct AreaVO
        {
            public static float GraphicsWidth;

            public static float GraphicsHeight;

            /// <summary>
            /// 0-top 1-center 2-bottom
            /// </summary>
            public byte Verticle;
            /// <summary>
            /// 0-left 1-center 2-right
            /// </summary>
            public byte Horizontal;

            public float X;
            public float Y;
            public float W;
            public float H;

            /// <summary>
            /// A null or empty string gives an all-zero area. Otherwise the string needs six
            /// backslash-separated numbers: vertical anchor, horizontal anchor, X, Y, W and H.
            /// Fewer parts throw IndexOutOfRangeException, and non-numbers throw FormatException.
            /// </summary>
            public AreaVO(string str)
            {
                if (string.IsNullOrEmpty(str))
                    this = new AreaVO();
                else
                {
                    string[] arr = str.Split(
                        new char[] {'\\'});
                    Verticle = byte.Parse(arr[0]);
                    Horizontal = byte.Parse(arr[1]);
                    X = float.Parse(arr[2]);
                    Y = float.Parse(arr[3]);
                    W = float.Parse(arr[4]);
                    H = float.Parse(arr[5]);
                }
            }

            public float ResultX
            {
                // Horizontal 0, 1 or 2 shifts by -0.5, 0 or +0.5 of the width. Subtracting half of
                // W makes X the centre. Example: width 1000, Horizontal 2, X 0 and W 100 give 500
                // - 50 = 450.
                get { return GraphicsWidth * 0.5f * (Horizontal - 1) + X - W * 0.5f; }
            }

            public float ResultY
            {
                // The vertical anchor is inverted: 0 (top) gives +0.5 of the height. Example:
                // height 800, Verticle 0, Y 0 and H 40 give 400 - 20 = 380.
                get { return GraphicsHeight * 0.5f * (1 - Verticle) + Y - H * 0.5f; }
            }

            public Rect BoundingBox
            {
                get { return new Rect(ResultX, ResultY, W, H); }
            }

            /// <summary>
            /// The minimum edges count as inside and the maximum edges do not.
            /// </summary>
            public bool Contains(float x, float y)
            {
                float tempX = ResultX;
                float tempY = ResultY;
                return x >= tempX && x < tempX + W &&
                    y >= tempY && y < tempY + H;
            }
        }

        public class TextureVO
        {
            public string Texture;
            public AreaVO Area;

            /// <summary>
            /// Text before the last backslash is the area and text after it is the texture name.
            /// With no backslash, lastIndex is -1 and Substring throws.
            /// </summary>
            public TextureVO(string str)
            {
                int lastIndex = str.LastIndexOf('\\');
                Area = new AreaVO(str.Substring(0, lastIndex));
                Texture = str.Substring(lastIndex + 1);
            }
        }

        public class TextVO
        {
            public string Text;
            public AreaVO Area;

            public TextVO(string str)
            {
                int lastIndex = str.LastIndexOf('\\');
                Area = new AreaVO(str.Substring(0, lastIndex));
                Text = str.Substring(lastIndex + 1);
            }
        }

        /// <summary>
        /// Shared empty arrays, so unset texture or text still yields a non-null array.
        /// </summary>
        private static TextureVO[] _textureEmpty = new TextureVO[0];
        private static TextVO[] _textEmpty = new TextVO[0];

        /// <summary>
        /// 步骤id
        /// </summary>
        public int id;

        /// <summary>
        /// 是否保存到数据库
        /// </summary>
        public bool save;

        /// <summary>
        /// 强制引导
        /// </summary>
        public bool force;

        /// <summary>
        /// 强制手指等级
        /// </summary>
        public int level;

        /// <summary>
        /// 完成任务ID
        /// </summary>
        public int finish_quest;

        /// <summary>
        /// 接受任务ID
        /// </summary>
        public int accept_quest;

        /// <summary>
        /// 指引阶段 （1~5）1为最低
        /// </summary>
        public int stage;

        /// <summary>
        /// 图片

        /// </summary>
        public string texture;

        /// <summary>
        /// 文字
        /// </summary>
        public string text;

        /// <summary>
        /// 说明
        /// </summary>
        public string area;


        /// <summary>
        /// 对应的物品区域
        /// </summary>
        public int item_area;

        public bool click;

        public bool HasArea
        {
            // && binds tighter than ||, so this is true when item_area is set or when Area has
            // both width and height.
            get { return item_area != 0 || Area.W != 0 && Area.H != 0; }
        }

        public bool AreaIsEmpty
        {
            get { return Area.W == 0 || Area.H == 0; }
        }

        public bool NeedFindItemArea
        {
            get { return item_area != 0; }
        }

        public TextureVO[] textures;
        public TextVO[] texts;

        public AreaVO Area;

        public void Resolve()
        {
            string[] strs;

            if (string.IsNullOrEmpty(texture))
                textures = _textureEmpty;
            else
            {
                // '/' separates items and backslash separates fields, so neither can appear inside
                // a texture name or text.
                strs = texture.Split(new char[] {'/'});
                textures = new TextureVO[strs.Length];
                for (int i = 0; i < strs.Length; i++)
                {
                    textures[i] = new TextureVO(strs[i]);
                }
            }

            if (string.IsNullOrEmpty(text))
                texts = _textEmpty;
            else
            {
                strs = text.Split(new char[] {'/'});
                texts = new TextVO[strs.Length];
                for (int i = 0; i < strs.Length; i++)
                {
                    texts[i] = new TextVO(strs[i]);
                }
            }

            // An empty area string leaves Area as it was; Area is never reset here.
            if (!string.IsNullOrEmpty(area))
                Area = new AreaVO(area);
        }
    }
}
