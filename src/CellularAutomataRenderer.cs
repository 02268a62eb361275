/// <summary>
/// Renders a CellularAutomata rebuilt from the Inspector parameters each time the base renderer
/// calls Generate.
/// </summary>
public class CellularAutomataRenderer : CellGridRenderer
{
    public CellularAutomataParameters parameters;

    private CellularAutomata cellularAutomata;

    protected override CellGrid CellGrid { get { return cellularAutomata; } }

    protected override void Generate()
    {
        cellularAutomata = new CellularAutomata(parameters);
    }
}
