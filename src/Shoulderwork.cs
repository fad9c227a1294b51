/*
 * Footwork subclass that adds nothing and inherits all of Footwork.
 */
using UnityEngine;

public class Shoulderwork : Footwork {

}
