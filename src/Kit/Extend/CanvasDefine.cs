/*
 * Lists when gizmos are drawn and which shape is drawn.
 */
using UnityEngine;

namespace Kit.Extend {
	public enum DrawMethod
	{
		OnDrawGizmosSelected,
		OnDrawGizmos,
		Both,
	}

	public enum DrawType
	{
		Point,
		Bounds,
		LocalCube,
		Circle,
		Cylinder,
		Cone,
		Arrow,
		Plane,
		Sphere,
		Camera,
	}

}
