/*
 * Contract for timed items that expose start and end times; Process<T> events require it of T.
 */
using System;

public interface IProcessable
{
	DateTime GetInitialTime();

	DateTime GetFinalTime();
}
