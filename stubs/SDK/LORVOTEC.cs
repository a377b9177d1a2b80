// Plain stand-in for the ad, share and analytics SDK: TJSDK under its second name.
public class LORVOTEC : TJSDK { }
