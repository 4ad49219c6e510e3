/*
 * Stores serializable flags: one enable switch and eight save flags named after mesh channels
 * (four UV sets, normal, tangent, color and skin). Reset turns the option off but sets every save
 * flag to true. The copy constructor copies all nine fields unchanged and falls back to Reset on a
 * null source.
 */
using UnityEngine;
using System;

namespace VacuumShaders.MeshMaterializer
{
    [Serializable]
    public class MMData_Optimize : MMData
    {
        public bool isEnabled;

        public bool saveUV;
        public bool saveUV2;
        public bool saveUV3;
        public bool saveUV4;
        public bool saveNormal;
        public bool saveTangent;
        public bool saveColor;
        public bool saveSkin;

        public MMData_Optimize()
        {
            Reset();
        }

        /// <summary>
        /// Unlike the texture settings, no value here needs clamping, because every field is a
        /// bool.
        /// </summary>
        public MMData_Optimize(MMData_Optimize _right)
        {
            if (_right == null)
            {
                Reset();
                return;
            }

            isEnabled = _right.isEnabled;

            saveUV = _right.saveUV;
            saveUV2 = _right.saveUV2;
            saveUV3 = _right.saveUV3;
            saveUV4 = _right.saveUV4;
            saveNormal = _right.saveNormal;
            saveTangent = _right.saveTangent;
            saveColor = _right.saveColor;
            saveSkin = _right.saveSkin;
        }

        public void Reset()
        {
            isEnabled = false;

            saveUV = true;
            saveUV2 = true;
            saveUV3 = true;
            saveUV4 = true;
            saveNormal = true;
            saveTangent = true;
            saveColor = true;
            saveSkin = true;
        }
    }
}
