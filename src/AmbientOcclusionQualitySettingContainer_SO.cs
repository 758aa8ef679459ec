namespace ELLEDEX.UI.Core.GameSettings
{
    public class AmbientOcclusionQualitySettingContainer_SO : GameSettingPresetContainer_SO<AmbientOcclusionQualitySettingPreset_SO>
    {
        #region EDITOR ONLY
        protected override string strEditorAssetPath => "ScriptableObjects/GameSettings/AmbientOcclusion";
        protected override string strEditorNewPresetName => "AmbientOcclusionQualityPreset";
        #endregion
    }
}
