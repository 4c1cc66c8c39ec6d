/*
 * Controller whose setup, per-frame update and reset all do nothing, so the unit gets no input.
 */
using UnityEngine;

public class UnitEmptyController : UnitInputController
{
	public UnitEmptyController()
	{
	}

	public override void InitializeSpecific()
	{
	}

	public override void Update()
	{
	}

	public override void Reset()
	{
	}
}
