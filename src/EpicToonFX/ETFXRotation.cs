/*
 * Spins the object every frame by rotateVector degrees per second on each axis, scaled by frame
 * time, around either its local axes or world axes as rotateSpace selects.
 */
using UnityEngine;

namespace EpicToonFX
{
	// Rotate anything
	public class ETFXRotation : MonoBehaviour
	{
		public enum spaceEnum
		{
			Local,
			World,
		}
		[Header("Rotate axises by degrees per second")]
        public Vector3 rotateVector = Vector3.zero;
        public spaceEnum rotateSpace;

		private void Start()
		{
		}
		
		private void Update()
		{
		    if (rotateSpace == spaceEnum.Local)
		        transform.Rotate(rotateVector*Time.deltaTime);
		    if (rotateSpace == spaceEnum.World)
		        transform.Rotate(rotateVector*Time.deltaTime, Space.World);
		}
	}
}
