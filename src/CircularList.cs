/*
 * Holds two helpers: a tweener that eases a displayed number toward a target over real time, and a
 * list whose neighbour lookups wrap around at both ends.
 */
using System;
using System.Collections.Generic;

public class ChipTweener{
    protected double FinalAmount ;
	protected double PreviousAmount ;
    protected double FinishTime;
	protected double Duration;
	
	public ChipTweener(double duration)
    {
		Duration = duration;
	}
	
	/// <summary>
	/// Passing -1, the default, keeps the current start, so a new target continues from the amount
	/// already shown; the deadline restarts from now.
	/// </summary>
	public void SetFinalValue(double current, double prev = -1){
        FinalAmount = current;
		if (prev != -1) {
			PreviousAmount = prev;
		}
		FinishTime = UnityEngine.Time.realtimeSinceStartup + Duration;
	}
	
	public double GetAmount()
    {
		if(FinalAmount != PreviousAmount){
			bool isIncreasing = FinalAmount > PreviousAmount;
			if(FinishTime > UnityEngine.Time.realtimeSinceStartup){
				// The step is the remaining gap over the remaining time, times the frame time.
				// From 0 toward 100 with 0.5 s left and a 0.1 s frame, add is 100/0.5*0.1 = 20;
				// Min and Max stop any overshoot.
				double add = (FinalAmount - PreviousAmount)/(FinishTime - UnityEngine.Time.realtimeSinceStartup) * UnityEngine.Time.deltaTime;
				if(isIncreasing){
					PreviousAmount = Math.Min (FinalAmount, PreviousAmount + add);
				}else {
					PreviousAmount = Math.Max (FinalAmount, PreviousAmount + add);
				}
			}else {
				PreviousAmount = FinalAmount;
			}
		}
		return PreviousAmount;
	}

	public string GetAbrAmount(int length = 5, bool addRupeeSymbol = true, bool showDecimal = true){
		return Utilities.GetAbbreviatedValueForAmount (GetAmount (), length, addRupeeSymbol, showDecimal);
	}
	
	public bool IsFinished()
    {
		return FinalAmount == PreviousAmount;
	}
}

public class CircularList<T> {
	protected List<T> items = new  List<T>();
	
	public CircularList(){
		
	}
	
	public void Add(T value){
		items.Add (value);
	}
	
	public T Get(int pos){
		if (pos < items.Count && pos >= 0) {
			return items[pos];
		}
		return default(T);
	}
	
	/// <summary>
	/// Uses the first match. Index 0 wraps to the last item, so a one-item list returns that item,
	/// and no match or an empty list gives default.
	/// </summary>
	public T FindPrev(Predicate<T> p){
		int i = items.FindIndex(p);
		if(i < 0){
			return default(T);
		}else if(i == 0){
			return items[items.Count -1];
		}else {
			return items[i -1];
		}
	}
	
	public T FindNext(Predicate<T> p){
		int i = items.FindIndex(p);
		if(i < 0){
			return default(T);
		}else if(i == items.Count-1){
			return items[0];
		}else {
			return items[i+1];
		}
	}
}
