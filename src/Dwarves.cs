/*
 * Holds thirteen dwarf names as string constants, each equal to its field name. The class has no
 * other members or state.
 */
using UnityEngine;

public class Dwarves 
{
    public const string Dori = "Dori";
    public const string Nori = "Nori";
    public const string Ori = "Ori";
    public const string Bifur = "Bifur";
    public const string Bofur = "Bofur";
    public const string Bombur = "Bombur";
    public const string Dwalin = "Dwalin";
    public const string Balin = "Balin";
    public const string Fili = "Fili";
    public const string Kili = "Kili";
    public const string Oin = "Oin";
    public const string Gloin = "Gloin";
    public const string Thorin = "Thorin";
    
    
    
    
}
