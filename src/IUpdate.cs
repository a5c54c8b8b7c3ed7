/*
 * Declares one parameterless method, UpdateEx, for implementers to define.
 */
using UnityEngine;

interface IUpdate
{
	void UpdateEx();
}
