/*
 * Element-typed weighted entry, made concrete so Unity can serialize it.
 */
using System;

[Serializable]
public class ElementProbability : Probability<Element>
{
}
