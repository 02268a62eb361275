/*
 * Level editing window with three dropdowns filled from the BlockType, Rarity and Element enums to
 * choose what to paint. A click on empty canvas space writes that block at the mouse position, the
 * Dash button turns the block under the mouse into air, and the S key saves the grid. Block edits
 * happen only while the window is open. The grid generator is found in the scene on first use and
 * cached.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class DropDownExtensionMethods {

    public static void Populate (this Dropdown dropdown, System.Type enumType) {
        dropdown.ClearOptions();
        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        // Options follow Enum.GetValues order, so an option's index lines up with that ordering.
        foreach (object value in System.Enum.GetValues(enumType)) {
            options.Add(new Dropdown.OptionData(value.ToString()));
        }
        dropdown.AddOptions(options);
    }

    public static T GetValue<T> (this Dropdown dropdown) {
        // Turns the selected option's text back into the enum value by name, so option texts must
        // stay equal to the members' ToString output.
        return EnumHelper.Parse<T>(dropdown.options[dropdown.value].text, true);
    }

}

public class GridEditor : Window {

    private Dropdown blockTypeDropdown;
    private Dropdown materialRarityDropdown;
    private Dropdown plantElementDropdown;

    private GridGenerator gridGenerator;

    private BlockType selectedBlockType;
    private Rarity materialRarity;
    private Element plantElement;

    protected override void Awake() {
        base.Awake();
        blockTypeDropdown = windowPanel.Find("BlockTypePanel").Find("BlockTypeDropdown").GetComponent<Dropdown>();
        materialRarityDropdown = windowPanel.Find("MaterialRarityPanel").Find("MaterialRarityDropdown").GetComponent<Dropdown>();
        plantElementDropdown = windowPanel.Find("PlantElementPanel").Find("PlantElementDropdown").GetComponent<Dropdown>();

        blockTypeDropdown.Populate(typeof(BlockType));
        materialRarityDropdown.Populate(typeof(Rarity));
        plantElementDropdown.Populate(typeof(Element));

        // The listeners fire only on a change, so the selected fields keep their default enum
        // value until the user picks an option.
        blockTypeDropdown.onValueChanged.AddListener((int value) => selectedBlockType = blockTypeDropdown.GetValue<BlockType>());
        materialRarityDropdown.onValueChanged.AddListener((int value) => materialRarity = materialRarityDropdown.GetValue<Rarity>());
        plantElementDropdown.onValueChanged.AddListener((int value) => plantElement = plantElementDropdown.GetValue<Element>());

        SetOpen(false);
    }

    private void Start () {
        CanvasEmptySpace.Instance.onClicked += PlaceBlock;
    }

    private void Update () {

        if (Input.GetButtonDown("Dash")) {
            RemoveBlock();
        }

        // Saving does not go through CanEditBlock, so S saves whenever this component is updating,
        // open or not.
        if (Input.GetKeyDown(KeyCode.S)) {
            GridGenerator.Save();
        }

    }

    private void PlaceBlock () {
        if (CanEditBlock()) {
            switch (selectedBlockType) {

                case BlockType.Plant:
                    GridGenerator.Grid.SetPlantBlock(Mouse.GetPosition(), materialRarity, plantElement);
                    break;
                case BlockType.Mineral:
                    GridGenerator.Grid.SetMineralBlock(Mouse.GetPosition(), materialRarity);
                    break;
                case BlockType.Gem:
                    // Gem blocks take their element from the plant element dropdown.
                    GridGenerator.Grid.SetGemBlock(Mouse.GetPosition(), plantElement);
                    break;
                default:
                    // Every other block type is written with no rarity or element.
                    GridGenerator.Grid.SetBlockType(Mouse.GetPosition(), selectedBlockType); 
                    break;

            }
        }
    }

    private void RemoveBlock () {
        if (CanEditBlock()) {
            GridGenerator.Grid.SetBlockType(Mouse.GetPosition(), BlockType.Air);
        }
    }

    private bool CanEditBlock () {
        return IsOpen();
    }

    private GridGenerator GridGenerator {
        get {
            // Unity's null check also treats a destroyed generator as null, so it is looked up
            // again.
            if (gridGenerator == null) {
                gridGenerator = FindObjectOfType<GridGenerator>();
            }
            return gridGenerator;
        }
    }

}
