/*
 * Plain serializable record for one tutorial reward: its type, optional set, textures,
 * localization keys, particle, fusion data, minion sprites, advisor texts, color, currency cap and
 * effect index.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class TutorialRewardData
    {
        public REWARD_TYPE rewardType;
        public int optionalSetId;
        public Texture texture;
        public string locaKeyName;
        public string locaKeySubName;
        public string locaKeyDescription;
        public GameObject particle;
        public CreatureFusionData fusionData;
        public List<Sprite> minions;
        public string posAbilityLocaKey;
        public string negAbilityLocaKey;
        public string[] advisorLocaKeys;
        public Color creatureColor;
        public int currencyCap;
        public Texture currencyTotalTexture;
        public int EffectIndex;
    }
