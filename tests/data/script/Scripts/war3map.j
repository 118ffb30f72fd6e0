globals
integer a=$1F
constant real B=.5
endglobals
function c takes unit d returns nothing
local integer e=1751543663
set a=-a+e
if(a>0x10)then
call DisplayTextToPlayer(Player(0),0,0,"TRIGSTR_001")
endif
endfunction
function Q takes integer R returns integer
return R
endfunction
function main takes nothing returns nothing
local integer v=Q(3)
call c(null)
call ExecuteFunc("c")
endfunction
