/*
 * Pairs a language code with its text table asset; Localizer loads these from Resources.
 */
using UnityEngine;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace GameCore.Localization
{
    public class Localization : MonoBehaviour 
    {
        public string langCode;
        public TextAsset excelLocalization;
    }
}
