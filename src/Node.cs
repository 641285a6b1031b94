using Godot;
using System;

public partial class Node : Godot.Node
{
    // Called when the node enters the scene tree for the first time.
    public override void _Ready()
    {
        GD.Print("Bitchin'");
        Random rand = new Random();
        int a = 3;
        int b = 4;
        // Hypotenuse of the 3-4 right triangle: sqrt(9 + 16) = 5, printed as a double.
        double c = Math.Sqrt(Math.Pow(a, 2) + Math.Pow(b, 2));
        GD.Print(c);
    }

    // Called every frame. 'delta' is the elapsed time since the previous frame.
    public override void _Process(double delta)
    {
    }
}
