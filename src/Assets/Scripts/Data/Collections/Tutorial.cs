/*
 * Progress through a tutorial or quest: current step, a counter within that step, and the step
 * number to save. IncrementAmount counts progress and moves to the next step once the step's Count
 * is reached, and IsCompleted compares Step with the number of reference steps. Only StepToSave
 * and Amount are saved, and loading sets Step back to StepToSave, so progress resumes from the
 * last saved checkpoint.
 */
using System.Collections.Generic;

namespace CyreLor
{
	public class DataTutorial : Data
	{
		#region -------------------------------- PROPERTIES -----------------------------------
		public long StepToSave { get; set; }// номер этапа туториала/квеста для сохранения
		public long Step { get; set; }// текущий номер этапа
		public long Amount { get; set; }// текущее значение счетчика 
		#endregion

		#region -------------------------------- METHODS -------------------------------------
		/// <summary>
		/// увеличить значение на единицу на текущем шаге
		/// </summary>
		public void IncrementAmount()
		{
			++Amount;
			// With a CurrentStep.Count of 3, the third call makes Amount 3 and advances the step,
			// which sends instead of the else branch.
			if (Amount >= CurrentStep.Count) IncrementStep();
			else Send();
		}
		/// <summary>
		/// перейти к следующему туториалу
		/// </summary>
		public void IncrementStep()
		{
			// The checkpoint is read from the step being left, before Step changes.
			long state = CurrentStep.StepToSave;
			++Step;
			// A StepToSave of -1 means save the new step itself: leaving step 2 gives Step 3 and
			// StepToSave 3, while a value of 1 gives Step 3 and StepToSave 1.
			StepToSave = state == -1 ? Step : state;
			Amount = 0L;

			Send();
		}
		/// <summary>
		/// проверка, дошли ли до конца туториала
		/// </summary>
		public bool IsCompleted
		{
			get { return Step >= Reference.Steps.Items.Count; }
			// Any assigned value, true or false, moves Step and StepToSave to the step count;
			// nothing happens if already complete.
			set
			{
				if(Step < Reference.Steps.Items.Count)
				{
					Step = Reference.Steps.Items.Count;
					StepToSave = Step;
					Send();
				}
			}
		}
		/// <summary>
		/// текущий шаг
		/// </summary>
		public ReferenceTutorialStep CurrentStep { get { return Reference.Steps.ItemsByLevel[Step];} }	
		#endregion

		public ReferenceTutorial Reference { get { return (ReferenceTutorial)base.Reference; } }

		#region ---------------------------------- CONSTRUCTORS ----------------------------------
		public DataTutorial(Dictionary<string, object> data) : base(data)
		{}
		public DataTutorial(string id, IReference reference) : base(id, reference)
		{}
		#endregion

		#region ---------------------------------- JSON ------------------------------------------
		public override void Deserealize(Dictionary<string, object> data)
		{
			base.Deserealize(data);
			StepToSave = data.Extract<long>("step");
			Step = StepToSave;
			Amount = data.Extract<long>("amount");
		}

		public override Dictionary<string, object> Serialize()
		{
			Dictionary<string, object> data = base.Serialize();
			data["step"] = StepToSave;
			data["amount"] = Amount;
			return data;
		}
		#endregion
	}
}
