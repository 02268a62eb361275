/*
 * Holds a polynomial's roots and chooses among them. GetShortestRoot finds the smallest
 * non-negative root, GetLongestRoot finds the largest positive one, and Combine concatenates two
 * results' roots, duplicates included, into a new result.
 */
using UnityEngine;

public class PolynomialResult
{
	public double[] roots;

	private const double minRoot = 0;

	public PolynomialResult( double[] roots = null )
	{
		// A null argument becomes an empty array, so the other members can read roots without null
		// checks.
		this.roots = ( roots != null ) ? roots : new double[ 0 ];
	}

	public double GetShortestRoot()
	{
		// NaN marks that no root was found: roots {-1, 3, 0.5} give 0.5, while {-2} logs a message
		// and returns 0.
		double shortestRoot = double.NaN;
		foreach( double root in roots )
			if( root >= minRoot )
				if( System.Double.IsNaN( shortestRoot ) || root < shortestRoot )
					shortestRoot = root;
		if( System.Double.IsNaN( shortestRoot ) )
			Debug.Log( "ROOT NOT FOUND" );
		return System.Double.IsNaN( shortestRoot ) ? 0 : shortestRoot;
	}

	public double GetLongestRoot()
	{
		// Starting at 0 skips negative roots, and an empty or all-negative set returns 0.
		double longestRoot = 0;
		foreach( double root in roots )
			if( root > longestRoot )
				longestRoot = root;
		return longestRoot;
	}

	public static PolynomialResult Combine( PolynomialResult result1, PolynomialResult result2 )
	{
		double[] combinedRoots = new double[ result1.roots.Length + result2.roots.Length ];
		System.Array.Copy( result1.roots, combinedRoots, result1.roots.Length );
		System.Array.Copy( result2.roots, 0, combinedRoots, result1.roots.Length, result2.roots.Length );
		return new PolynomialResult( combinedRoots );
	}

	private double[] GetRealRoots( double[] roots )
	{
		if( roots == null )
			return null;
		System.Collections.Generic.List<double> realRoots = new System.Collections.Generic.List<double>();
		foreach( double root in roots )
			if( root >= minRoot )
				realRoots.Add( root );
		return realRoots.ToArray();
	}
}
