namespace UnityEngine.UI
{
    /// <summary>
    /// Label of the game's buttons: white text outlined in the colour of its type, red or blue
    /// as the button under it, and greyed out while the button can't be used.
    /// </summary>
    public class MyText : Text
    {
        private const string GreyMaterialPath = "Materials/Font Grey Material";

        private static readonly Color RedOutline = new Color(0.55f, 0.1f, 0.05f);
        private static readonly Color BlueOutline = new Color(0.05f, 0.2f, 0.5f);

        public MyTextType m_TextType = MyTextType.WriteRed;

        public void SetGrey(bool isGrey)
        {
            if (isGrey)
            {
                material = Resources.Load<Material>(GreyMaterialPath);
            }
            else
            {
                material = null;
                ApplyTextType();
            }
        }

        /// <summary>
        /// For a label moved from a blue button to a red one.
        /// </summary>
        public void bluetored()
        {
            m_TextType = MyTextType.WriteRed;
            ApplyTextType();
        }

        /// <summary>
        /// For a label moved from a red button to a blue one.
        /// </summary>
        public void redtoblue()
        {
            m_TextType = MyTextType.WriteBlue;
            ApplyTextType();
        }

        private void ApplyTextType()
        {
            color = Color.white;
            Outline outline = GetComponent<Outline>();
            if (outline != null)
                outline.effectColor = m_TextType == MyTextType.WriteBlue ? BlueOutline : RedOutline;
        }
    }
}
