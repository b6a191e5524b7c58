/*
 * Lays out the cross-marketing view's raw images for vertical or horizontal mode and makes them
 * visible. Awake caches the RectTransforms of the title, main image, sub title and four sub images
 * into viewTrans, and lets clicks pass through the background. Setting DisplayMode does four
 * things in order: it places every view at its shown position, fills the show and hide x offsets,
 * resizes the main image and moves the parents of the two buttons. showTexture later tints every
 * image white and makes the background catch raycasts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Percent
{
    public class ViewManager : MonoBehaviour
    {
        /// <summary>
        /// These static counts size the slot arrays. VALUE_NUM_OF_LOAD_TEXTURE of 7 covers the
        /// title, the main image, the sub title and four sub images, and TextureLoader sizes its
        /// flag array with the same value.
        /// </summary>
        internal static int VALUE_START_INDEX_OF_SUB = 1;
        internal static int VALUE_NUM_OF_SUB = 4;
        internal static int VALUE_NUM_OF_LOAD_TEXTURE = 7;

        Mode displayMode;
        public Mode DisplayMode
        {
            get
            {
                return displayMode;
            }
            // Each assignment reapplies the full layout, even when the mode has not changed. The
            // layout reads viewTrans, so the property must be set after Awake has filled that
            // array.
            set
            {
                displayMode = value;
                setPosToShowPos();
                setAnimationPos();
                changeMainTextureSize();
                changeButtonPosition ();
            }
        }
        public RawImage title;
        public RawImage main;
        public RawImage subTitle;
        /// <summary>
        /// sub must hold at least four images, because initialize reads indices 0 to 3; showTexture
        /// tints however many there are.
        /// </summary>
        public RawImage[] sub;
        public RawImage background;
        /// <summary>
        /// buttons needs at least two entries; changeButtonPosition moves the parents of the first
        /// two.
        /// </summary>
        public RawImage[] buttons;

        const int VALUE_INDEX_OF_TITLE = 0;
        const int VALUE_INDEX_OF_MAIN = 1;
        const int VALUE_INDEX_OF_SUB_TITLE = 2;
        const int VALUE_INDEX_OF_SUB_IMAGE_1 = 3;
        const int VALUE_INDEX_OF_SUB_IMAGE_2 = 4;
        const int VALUE_INDEX_OF_SUB_IMAGE_3 = 5;
        const int VALUE_INDEX_OF_SUB_IMAGE_4 = 6;

        /// <summary>
        /// Filled in initialize. Slot indices follow the constants above and match TextureLoader's
        /// isLoad indices.
        /// </summary>
        RectTransform[] viewTrans = new RectTransform[VALUE_NUM_OF_LOAD_TEXTURE];

        internal float[] showAnimXes = new float[VALUE_NUM_OF_LOAD_TEXTURE];
        internal float[] hideAnimXes = new float[VALUE_NUM_OF_LOAD_TEXTURE];

        void Awake()
        {
            initialize();
            enableNonCrossMarketingUI();
        }

        void initialize()
        {
            viewTrans[VALUE_INDEX_OF_TITLE] = title.GetComponent<RectTransform>();
            viewTrans[VALUE_INDEX_OF_MAIN] = main.GetComponent<RectTransform>();
            viewTrans[VALUE_INDEX_OF_SUB_TITLE] = subTitle.GetComponent<RectTransform>();
            viewTrans[VALUE_INDEX_OF_SUB_IMAGE_1] = sub[0].GetComponent<RectTransform>();
            viewTrans[VALUE_INDEX_OF_SUB_IMAGE_2] = sub[1].GetComponent<RectTransform>();
            viewTrans[VALUE_INDEX_OF_SUB_IMAGE_3] = sub[2].GetComponent<RectTransform>();
            viewTrans[VALUE_INDEX_OF_SUB_IMAGE_4] = sub[3].GetComponent<RectTransform>();
        }

        internal void setPosToShowPos()
        {
            // Vertical mode stacks the title, main image and sub title in one column at x 2610,
            // with the four sub images in a row below at y -870.
            if (displayMode.Equals(Mode.VERTICAL))
            {
                viewTrans[VALUE_INDEX_OF_TITLE].localPosition = new Vector2(2610, 966);
                viewTrans[VALUE_INDEX_OF_MAIN].localPosition = new Vector2(2610, 136);
                viewTrans[VALUE_INDEX_OF_SUB_TITLE].localPosition = new Vector2(2610, -682);

                viewTrans[VALUE_INDEX_OF_SUB_IMAGE_1].localPosition = new Vector2(2225, -870);
                viewTrans[VALUE_INDEX_OF_SUB_IMAGE_2].localPosition = new Vector2(2482, -870);
                viewTrans[VALUE_INDEX_OF_SUB_IMAGE_3].localPosition = new Vector2(2738, -870);
                viewTrans[VALUE_INDEX_OF_SUB_IMAGE_4].localPosition = new Vector2(2995, -870);
            }
            else
            {
                // Horizontal mode puts the title and main image at x 2625 and stacks the four sub
                // images in a column at x 3521. The sub title keeps its vertical spot, since
                // TextureLoader does not load it in this mode.
                viewTrans[VALUE_INDEX_OF_TITLE].localPosition = new Vector2(2625, 427);
                viewTrans[VALUE_INDEX_OF_MAIN].localPosition = new Vector2(2625, 0);
                viewTrans[VALUE_INDEX_OF_SUB_TITLE].localPosition = new Vector2(2610, -682);

                viewTrans[VALUE_INDEX_OF_SUB_IMAGE_1].localPosition = new Vector2(3521, 386);
                viewTrans[VALUE_INDEX_OF_SUB_IMAGE_2].localPosition = new Vector2(3521, 130);
                viewTrans[VALUE_INDEX_OF_SUB_IMAGE_3].localPosition = new Vector2(3521, -130);
                viewTrans[VALUE_INDEX_OF_SUB_IMAGE_4].localPosition = new Vector2(3521, -386);
            }
        }

        void setAnimationPos()
        {
            if (displayMode.Equals(Mode.VERTICAL))
            {
                showAnimXes[VALUE_INDEX_OF_TITLE] = 0;
                showAnimXes[VALUE_INDEX_OF_MAIN] = 0;
                showAnimXes[VALUE_INDEX_OF_SUB_TITLE] = 0;

                // In vertical mode each show offset is the slot's x minus 2610, for example 2225 -
                // 2610 = -385 and 2995 - 2610 = 385. Each hide offset is the negated x of the
                // slot's shown position.
                showAnimXes[VALUE_INDEX_OF_SUB_IMAGE_1] = -385;
                showAnimXes[VALUE_INDEX_OF_SUB_IMAGE_2] = -128;
                showAnimXes[VALUE_INDEX_OF_SUB_IMAGE_3] = 128;
                showAnimXes[VALUE_INDEX_OF_SUB_IMAGE_4] = 385;

                hideAnimXes[VALUE_INDEX_OF_TITLE] = 0 - 2610;
                hideAnimXes[VALUE_INDEX_OF_MAIN] = 0 - 2610;
                hideAnimXes[VALUE_INDEX_OF_SUB_TITLE] = 0 - 2610;

                hideAnimXes[VALUE_INDEX_OF_SUB_IMAGE_1] = 0 - 2225;
                hideAnimXes[VALUE_INDEX_OF_SUB_IMAGE_2] = 0 - 2482;
                hideAnimXes[VALUE_INDEX_OF_SUB_IMAGE_3] = 0 - 2738;
                hideAnimXes[VALUE_INDEX_OF_SUB_IMAGE_4] = 0 - 2995;
            }
            else
            {
                showAnimXes[VALUE_INDEX_OF_TITLE] = -134;
                showAnimXes[VALUE_INDEX_OF_MAIN] = -134;
                // The sub title's show offset in horizontal mode equals its vertical hide offset,
                // -2610.
                showAnimXes[VALUE_INDEX_OF_SUB_TITLE] = 0 - 2610;

                showAnimXes[VALUE_INDEX_OF_SUB_IMAGE_1] = 762;
                showAnimXes[VALUE_INDEX_OF_SUB_IMAGE_2] = 762;
                showAnimXes[VALUE_INDEX_OF_SUB_IMAGE_3] = 762;
                showAnimXes[VALUE_INDEX_OF_SUB_IMAGE_4] = 762;

                hideAnimXes[VALUE_INDEX_OF_TITLE] = 0 - 2625;
                hideAnimXes[VALUE_INDEX_OF_MAIN] = 0 - 2625;
                hideAnimXes[VALUE_INDEX_OF_SUB_TITLE] = 0 - 3521;

                hideAnimXes[VALUE_INDEX_OF_SUB_IMAGE_1] = 0 - 3521;
                hideAnimXes[VALUE_INDEX_OF_SUB_IMAGE_2] = 0 - 3521;
                hideAnimXes[VALUE_INDEX_OF_SUB_IMAGE_3] = 0 - 3521;
                hideAnimXes[VALUE_INDEX_OF_SUB_IMAGE_4] = 0 - 3521;
            }
        }

        void changeMainTextureSize()
        {
            if (displayMode.Equals(Mode.VERTICAL))
            {
                // The main image is 1010 by 1510 in vertical mode, and the two sizes are swapped
                // to 1510 by 1010 in horizontal mode.
                viewTrans[VALUE_INDEX_OF_MAIN].sizeDelta = new Vector2(1010, 1510);
            }
            else
            {
                viewTrans[VALUE_INDEX_OF_MAIN].sizeDelta = new Vector2(1510, 1010);
            }
        }

        void changeButtonPosition()
        {
            if (displayMode.Equals(Mode.VERTICAL))
            {
                // The two buttons' parents sit mirrored on x: at 438 and -438 here, and at 672 and
                // -672 in horizontal mode.
                buttons[0].transform.parent.GetComponent<RectTransform>().localPosition = new Vector2(438, 684);
                buttons[1].transform.parent.GetComponent<RectTransform>().localPosition = new Vector2(-438, 684);
            }
            else
            {
                buttons[0].transform.parent.GetComponent<RectTransform>().localPosition = new Vector2(672, 427);
                buttons[1].transform.parent.GetComponent<RectTransform>().localPosition = new Vector2(-672, 427);
            }
        }

        /// <summary>
        /// Show Texture.
        /// </summary>
        internal void showTexture()
        {
            // A white tint shows each RawImage with its texture's own colours.
            title.color = Color.white;
            main.color = Color.white;
            subTitle.color = Color.white;
            for (int i = 0; i < sub.Length; i++)
            {
                sub[i].color = Color.white;
            }
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].color = Color.white;
            }
            // From here on the background blocks raycasts, so clicks no longer reach the UI behind
            // the view.
            disableNonCrossMarketingUI();
        }

        internal void enableNonCrossMarketingUI()
        {
            // With raycastTarget off, the background lets clicks reach the UI behind it.
            background.raycastTarget = false;
        }

        void disableNonCrossMarketingUI()
        {
            background.raycastTarget = true;
        }
    }
}
