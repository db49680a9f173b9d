/*
 * Shows a title and a signed score, coloured by sign, and destroys itself when an animation event
 * calls ANI_EVENT_Complete. Both colour arrays are read in pairs of text and shadow colour: 0 and
 * 1 for values of zero or more, 2 and 3 for negative values, and 4 and 5 for titles starting with
 * "Perfect". So each array needs at least six entries.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreDisplay : MonoBehaviour
{
    public Color[] titleDisplayColours;
    public Color[] valueDisplayColours;

    public Text title;
    public Shadow titleShadow;

    public Text value;
    public Shadow valueShadow;

    public void NewText(string Title, int Value)
    {
        title.text = Title;
        value.text = Value.ToString();

        if (Value < 0)
        {
            title.color = titleDisplayColours[2];
            titleShadow.effectColor = titleDisplayColours[3];

            value.color = valueDisplayColours[2];
            valueShadow.effectColor = valueDisplayColours[3];
        }
        else
        {
            title.color = titleDisplayColours[0];
            titleShadow.effectColor = titleDisplayColours[1];

            value.color = valueDisplayColours[0];
            valueShadow.effectColor = valueDisplayColours[1];

            // Negative numbers already carry "-" from ToString, while zero and positive values
            // gain "+", so 0 shows as "+0".
            value.text = "+" + value.text;
        }

        // This check runs after the sign colouring, so the "Perfect" colours replace it. The match
        // is an ordinal, case-sensitive prefix check.
        if (title.text != null && title.text.StartsWith("Perfect", System.StringComparison.Ordinal))
        {
            title.color = titleDisplayColours[4];
            titleShadow.effectColor = titleDisplayColours[5];

            value.color = valueDisplayColours[4];
            valueShadow.effectColor = valueDisplayColours[5];
        }
    }

    public void ANI_EVENT_Complete()
    {
        Destroy(gameObject);
    }
}
