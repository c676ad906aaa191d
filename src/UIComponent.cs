/*
 * UIComponent is the short name that some views use for UIComponentAttribute (its key types and
 * InitComponents).
 */
global using UIComponent = UIComponentAttribute;
