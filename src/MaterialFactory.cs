/// <summary>
/// Picks a material type from a chooser and delegates to the matching factory. Minerals are built
/// at the given rarity, aethers ignore rarity and roll an element, and any other rolled type
/// returns null. Average spawn value weights each factory's average by its type chance, so an
/// aether share of 0.5 adds 0.5.
/// </summary>
public static class MaterialFactory {
    public static Material GetMaterial(Rarity rarity, MaterialTypeProbabilityChooser materialTypeChooser, ElementProbabilityChooser elementChooser) {
        switch (materialTypeChooser.Roll()) {
            case MaterialType.Mineral:
                return MineralFactory.GetMineral(rarity);
            case MaterialType.Aether:
                return AetherFactory.GetAether(elementChooser);
        }
        return null;
    }

    public static float GetAverageSpawnValue(int level, MaterialTypeProbabilityChooser materialTypeChooser, RarityProbabilityChooser rarityChooser) {
        return materialTypeChooser.GetChance(MaterialType.Mineral) * MineralFactory.GetAverageSpawnValue(level, rarityChooser)
            + materialTypeChooser.GetChance(MaterialType.Aether) * AetherFactory.GetAverageSpawnValue();
    }

    public static void LoadSprites() {
        MineralFactory.LoadSprites();
        AetherFactory.LoadSprites();
    }
}
