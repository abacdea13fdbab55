/*
 * At start, asks the font to put glyphs into its texture ahead of use. For every size in
 * usedFontSizes it requests digits plus the lowercase and uppercase letter sets that the flags
 * allow. For every size in usedFontSizesOnlyDigits it requests only the digits, all in one style.
 * Nothing happens without a font.
 */
using UnityEngine;

public class RequestChars : MonoBehaviour
{
    public Font font;
    public int[] usedFontSizes;
    public int[] usedFontSizesOnlyDigits;
    public FontStyle style;
    public bool useLowerCase = true;
    public bool useUppercase = true;

    public static string textLettersLowerCase = "abcdefghijklmnopqrstuvwxyzабвгґдеєжзиіїйклмнопрстуфхцчшщьюя";
    public static string textLettersUpperCase = "ABCDEFGHIJKLMNOPQRSTUVWXYZАБВГҐДЕЄЖЗИІЇЙКЛМНОПРСТУФХЦЧШЩЬЮЯ";
    public static string textNumbers = "0123456789";

    void Start()
    {
        if (font != null)
        {
            foreach (int size in usedFontSizes)
            {
                string requestChars = string.Empty;
                requestChars += textNumbers;

                if (useLowerCase)
                    requestChars += textLettersLowerCase;

                if (useUppercase)
                    requestChars += textLettersUpperCase;

                font.RequestCharactersInTexture(requestChars, size, style);
            }

            foreach (int size in usedFontSizesOnlyDigits)
            {
                font.RequestCharactersInTexture(textNumbers, size, style);
            }
        }
    }

}
