/*
 * Orders strings by removing one fixed substring, splitting what remains with a regular
 * expression, and comparing the first pair of parts that differ. Two parts are compared as
 * integers when both parse, and as text otherwise. The result is negated when the comparer was
 * built for descending order. Each string's split parts are cached, so a string is split only once
 * however often it is compared.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
namespace Wj
{
 internal class NaturalComparer:IComparer<String>
 {
  readonly Boolean ascending;
  /// <summary>
  /// Keyed by the original string rather than the cleaned one, and never cleared, so it holds one
  /// entry for each distinct string compared.
  /// </summary>
  readonly Dictionary<String,String[]>splitCache;
  [MethodImpl(MethodImplOptions.NoInlining)] public NaturalComparer (Boolean ascending=true)
  {
   RJo.KP9YRz();
   splitCache=new Dictionary<String,String[]>();
   this.ascending=ascending;}
  [MethodImpl(MethodImplOptions.NoInlining)] Int32 IComparer<String>.Compare(String a, String b)
  {
   // String == compares values, so equal strings return 0 before any splitting or caching.
   if(a==b)return 0;
   String[]partsA,partsB;
   if(!splitCache.TryGetValue(a,out partsA))
   {
    partsA=Regex.Split(a.Replace(SJ0.Q903(902),""),SJ0.Q903(15644));
    splitCache.Add(a,partsA);}
   if(!splitCache.TryGetValue(b,out partsB))
   {
    partsB=Regex.Split(b.Replace(SJ0.Q903(902),""),SJ0.Q903(15644));
    splitCache.Add(b,partsB);}
   Int32 result;
   for(Int32 i=0;i<partsA.Length&&i<partsB.Length;i++)
   {
    if(partsA[i]!=partsB[i])
    {
     result=ComparePart(partsA[i],partsB[i]);
     return ascending?result:-result;}}
   // When every shared part matches, the string with more parts sorts first: for example, parts
   // [a,1] against [a,1,b] give 1.
   if(partsB.Length>partsA.Length)result=1;
   else if(partsA.Length>partsB.Length)result=-1;
   else result=0;
   return ascending?result:-result;}
  [MethodImpl(MethodImplOptions.NoInlining)] static Int32 ComparePart(Object a, Object b)
  {
   Int32 numberA,numberB;
   // Both parts must parse as Int32. For example, 9 against 10 gives -1, where text comparison
   // would put 10 first. Otherwise the comparison is culture-sensitive text comparison.
   if(int.TryParse((String)a,out numberA)&&int.TryParse((String)b,out numberB))return numberA.CompareTo(numberB);
   return((String)a).CompareTo((String)b);}}}
