/// <summary>
/// Typed global variable asset. InitComponent copies the key, the const flag and StartingValue into
/// a public Fungus variable. RuntimeValue reads that live flowchart variable by Key, or the
/// serialized value when const. The setter always writes the flowchart variable, and both accessors
/// create the flowchart if needed.
/// </summary>
public abstract class VariableBaseScriptableObject<T> : VariableScriptableObject
{
  [UnityEngine.SerializeField]
  private T value;

  public T StartingValue
  {
    get => this.value;
    set => this.value = value;
  }

  public virtual T RuntimeValue
  {
    get => !this.isConst ? GlobalFlowchart.GetFlowchart().GetVariable<Fungus.VariableBase<T>>(this.Key).Value : this.value;
    set => GlobalFlowchart.GetFlowchart().GetVariable<Fungus.VariableBase<T>>(this.Key).Value = value;
  }

  public override void InitComponent(Fungus.Variable variable)
  {
    Fungus.VariableBase<T> variableBase = (Fungus.VariableBase<T>) variable;
    variableBase.IsConst = this.isConst;
    variableBase.StartValue = this.StartingValue;
    variableBase.Value = this.StartingValue;
    variableBase.Key = this.Key;
    variableBase.Scope = Fungus.VariableScope.Public;
  }
}
