/*
 * Empty manager component, listed under the Single/Manager menu.
 */
using UnityEngine;

[AddComponentMenu("Single/Manager/BlockMananger")]
public class BlockManager : Libs.YcBehaviour
{
}
