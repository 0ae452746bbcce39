/*
 * Runs every added rule, in the order added, against one target and returns a fresh
 * ValidationResult. Later rules still run after a failure, and with no rules the result is valid
 * and empty.
 */
using System.Collections.Generic;

public class ValidationSystem<T> {
  List<IValidationRule<T>> m_rules;

  public ValidationSystem() {
    m_rules = new List<IValidationRule<T>>();
  }

  public void AddRule(IValidationRule<T> rule) {
    m_rules.Add(rule);
  }

  public ValidationResult Validate(T target) {
    var result = new ValidationResult();

    foreach (var rule in m_rules) {
      rule.Validate(target, result);
    }

    return result;
  }
}
