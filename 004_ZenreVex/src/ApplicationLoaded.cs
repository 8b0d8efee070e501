/*
 * Defines a Prism event type whose payload is an untyped Object.
 */
using System;
using System.Windows;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex
{
	public class ApplicationLoaded : CompositePresentationEvent<Object>
	{
	}
}
