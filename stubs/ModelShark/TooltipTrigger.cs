// Stand-in for ModelShark.TooltipTrigger (ProTips tooltips): keeps the texts of its named parameters and which
// sections are turned on; shows nothing.
using System.Collections.Generic;
using UnityEngine;

namespace ModelShark
{
    public class TooltipTrigger : MonoBehaviour
    {
        readonly Dictionary<string, string> m_texts = new Dictionary<string, string>();
        readonly HashSet<string> m_sectionsOff = new HashSet<string>();

        public void SetText(string parameterName, string text)
        {
            m_texts[parameterName] = text;
        }

        public void TurnSectionOn(string sectionName)
        {
            m_sectionsOff.Remove(sectionName);
        }

        public void TurnSectionOff(string sectionName)
        {
            m_sectionsOff.Add(sectionName);
        }
    }
}
